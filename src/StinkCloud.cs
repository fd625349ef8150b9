using UnityEngine;

/// <summary>
/// A cloud that drifts to TargetPosition, stuns every enemy inside it and is gone after its
/// lifetime.
/// </summary>
public class StinkCloud : MonoBehaviour {
    [SerializeField] private float _speed = 10f;
    [SerializeField] private float _radius = 3f;
    [SerializeField] private float _stunDuration = 3f;
    [SerializeField] private float _lifeTime = 5f;

    private Vector3 _targetPosition;

    public Vector3 TargetPosition {
        set { _targetPosition = value; }
    }

    private void Update() {
        transform.position = Vector3.MoveTowards(transform.position, _targetPosition, _speed * Time.deltaTime);
        foreach (Collider col in Physics.OverlapSphere(transform.position, _radius)) {
            if (col.tag == "Enemy") {
                col.SendMessage("KnockoutStun", _stunDuration, SendMessageOptions.DontRequireReceiver);
            }
        }
        _lifeTime -= Time.deltaTime;
        if (_lifeTime < 0f) {
            Destroy(gameObject);
        }
    }
}
