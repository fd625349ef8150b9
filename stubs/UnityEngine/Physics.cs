// Stand-in for UnityEngine's physics and navigation, both plain. Physics: colliders are
// axis-aligned boxes (their world bounds); queries and triggers test those boxes; a Rigidbody
// integrates forces and gravity with no collision response. Navigation: one flat open NavMesh where
// every path is complete and straight, SamplePosition gives the point back and NavMesh.Raycast finds
// no edge; an agent that is not stopped moves straight to its destination at its speed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

        public Bounds bounds
        {
            get
            {
                var box = LocalBox;
                var b = new Bounds(transform.TransformPoint(box.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(box.center + Vector3.Scale(box.extents, new Vector3(i & 1, (i >> 1) & 1, i >> 2) * 2f - Vector3.one)));
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A sphere is tested as its enclosing cube, so queries can hit its corners. Unity tests
        /// the real sphere.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Bounds LocalBox
        {
            get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        [NonSerialized] private Vector3 _acceleration;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) _acceleration += force;
            else velocity += force;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            if (away.magnitude > explosionRadius) return;
            AddForce((away == Vector3.zero ? Vector3.up : away.normalized) * explosionForce * (1f - away.magnitude / explosionRadius));
        }

        /// <summary>
        /// True only when gravity is off and there is no velocity or pending force. Unity's
        /// Rigidbody instead sleeps once its energy stays below a threshold.
        /// </summary>
        public bool IsSleeping() { return !useGravity && velocity == Vector3.zero && _acceleration == Vector3.zero; }

        internal override void EngineFixedUpdate()
        {
            velocity += (_acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            _acceleration = Vector3.zero;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1, DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.LiveComponents().OfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Colliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Any(c =>
            {
                var b = c.bounds;
                b.Expand(radius * 2f);
                return b.Contains(start) || (b.IntersectRay(new Ray(start, end - start), out var d) && d <= Vector3.Distance(start, end));
            });
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest box in front; boxes that hold the origin are not hit, as in Unity.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            var ray = new Ray(origin, direction);
            float best = maxDistance;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                if (b.Contains(origin) || !b.IntersectRay(ray, out var d) || d > best) continue;
                best = d;
                // The normal is the reverse of the ray direction, not the face that was struck.
                // Unity reports the surface normal at the hit point.
                hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = -ray.direction, distance = d, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);
        }

        // OnTriggerEnter to both sides when a trigger box starts to overlap another box.
        internal static void Triggers()
        {
            // Only OnTriggerEnter is sent here, never OnTriggerStay or OnTriggerExit, and neither
            // object needs a Rigidbody. In Unity, one of the pair must have a Rigidbody and all
            // three messages are sent.
            var all = Colliders(AllLayers).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    var pair = (all[i], all[j]);
                    if ((!all[i].isTrigger && !all[j].isTrigger) || all[i].gameObject == all[j].gameObject || !all[i].bounds.Intersects(all[j].bounds)) continue;
                    now.Add(pair);
                    if (!_touching.Contains(pair)) entered.Add(pair);
                }
            _touching = now;
            foreach (var (a, b) in entered)
            {
                if (a && b) a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                if (a && b) b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition };
            return false;
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        /// <summary>
        /// autoBraking and baseOffset are stored but never read by this stub's movement. In Unity,
        /// autoBraking slows the agent near its destination and baseOffset raises its body above
        /// the NavMesh.
        /// </summary>
        public bool autoBraking { get; set; } = true;
        public float baseOffset { get; set; }
        [NonSerialized] private Vector3 _destination, _velocity;
        [NonSerialized] private bool _hasPath, _pending, _stopped, _manual;

        public Vector3 destination { get { return _destination; } }
        public bool pathPending { get { return _pending; } }
        public bool hasPath { get { return _hasPath; } }
        public float remainingDistance { get { return _hasPath ? Vector3.Distance(transform.position, _destination) : 0f; } }

        /// <summary>A velocity set from outside moves the agent for that frame instead of its path.</summary>
        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; _manual = true; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            _destination = target;
            _pending = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        public void ResetPath() { _hasPath = _pending = false; }
        public void Stop() { _stopped = true; _velocity = Vector3.zero; }
        public void Resume() { _stopped = false; }

        // A path asked for in Update is pending until the agent's own update that frame, as in Unity.
        internal override void EngineUpdate()
        {
            if (_pending) _hasPath = true;
            _pending = false;
            var to = _destination - transform.position;
            if (_manual || !_hasPath || _stopped)
            {
                transform.position += _velocity * Time.deltaTime;
                if (!_manual) _velocity = Vector3.MoveTowards(_velocity, Vector3.zero, acceleration * Time.deltaTime);
                _manual = false;
            }
            else if (to.magnitude <= Mathf.Max(stoppingDistance, 1e-4f)) _velocity = Vector3.zero;
            else
            {
                _velocity = to.normalized * speed;
                transform.position += to.normalized * Mathf.Min(speed * Time.deltaTime, to.magnitude);
                if (new Vector3(to.x, 0f, to.z) != Vector3.zero) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
            }
        }
    }
}
