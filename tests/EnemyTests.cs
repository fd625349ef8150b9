/*
 * Exercises enemy and mini behaviour in built scenes: choosing navigation targets, freezing,
 * wandering, draining, healing, knockback and stuns, the game-over dance and the haka buff. Small
 * helpers make tagged objects at given positions. They add components whose serialized fields come
 * from name and value pairs, so each test wires up only the parts it needs. Tests then advance
 * game time with Host.Run or Host.Frame and assert on positions, animator parameters, spawned
 * clones and log lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest {
    /// <summary>
    /// Haka messages reach this private method by name, and each argument is recorded in order, so
    /// a test can check the on and off calls.
    /// </summary>
    private class HakaEar : MonoBehaviour {
        public List<bool> Heard = new List<bool>();
        private void Haka(bool on) { Heard.Add(on); }
    }

    /// <summary>
    /// Makes a tagged object at (x, 0, z); y is always 0, so every helper object stands on one
    /// plane.
    /// </summary>
    private static GameObject Obj(string name, float x, float z = 0f, string tag = "Untagged") {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, 0f, z);
        return go;
    }

    /// <summary>
    /// Adds T and then fills its serialized fields from the name and value pairs through
    /// GameTest.Set.
    /// </summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component { return Set(go.AddComponent<T>(), fields); }

    /// <summary>
    /// Gives the object a NavMeshMovement with its own agent and animator. The sight mask 1
    /// &lt;&lt; 8 means only layer 8 blocks line of sight, which the first test toggles on a wall.
    /// </summary>
    private static NavMeshMovement Walker(GameObject go) {
        return Add<NavMeshMovement>(go, "_agent", go.AddComponent<NavMeshAgent>(), "_animator", go.AddComponent<Animator>(), "_lineOfSightLayerMask", 1 << 8);
    }

    /// <summary>
    /// Builds one enemy walker at the origin inside Host.Build and hands it out through the
    /// captured local.
    /// </summary>
    private static NavMeshMovement Enemy() {
        NavMeshMovement m = null;
        Host.Build(() => m = Walker(Obj("Enemy", 0f, 0f, "Enemy")));
        return m;
    }

    /// <summary>
    /// A target with the given priority, no running, and no sight or proximity requirement, so
    /// neither line of sight nor distance gates it.
    /// </summary>
    private static NavTarget Target(Transform t, int priority) {
        return new NavTarget { transform = t, priority = (TargetPriority) priority, run = false, needsLineOfSight = false, needsDetectionProximity = false };
    }

    /// <summary>
    /// Creates the GroupManager whose instance holds the marker and particle groups that the tests
    /// inspect.
    /// </summary>
    private static void Groups() { new GameObject("Groups").AddComponent<GroupManager>(); }

    /// <summary>
    /// Makes a mini that walks with its own NavMeshMovement and reuses the animator Walker added.
    /// Extra fields are applied after the defaults, so a test can override or add settings.
    /// </summary>
    private static DrainableObject Mini(string name, float x, params object[] fields) {
        var go = Obj(name, x, 0f, "Mini");
        go.AddComponent<GroupObject>();
        return Set(Add<DrainableObject>(go, "_movement", Walker(go), "_animator", go.GetComponent<Animator>(), "_drainParticleFX", go.AddComponent<ParticleSystem>()), fields);
    }

    // A level with two minis (so one may die) and drainers beside the first, made after it.
    private static DrainableObject DrainScene(MegaDrain[] enemies, params object[] fields) {
        Groups();
        new GameObject("Audio").AddComponent<AudioManager>();
        new GameObject("Score").AddComponent<PlayerScore>();
        Mini("Other", 50f);
        var mini = Mini("Mini", 0f, fields);
        for (int i = 0; i < enemies.Length; i++) {
            // Drainers alternate sides of the first mini: with three, E0 sits at x = 1, E1 at x =
            // -2 and E2 at x = 3, all near it and far from the other mini at x = 50.
            var go = Obj("E" + i, i % 2 == 0 ? 1f + i : -1f - i, 0f, "Enemy");
            enemies[i] = Add<MegaDrain>(go, "_animator", go.AddComponent<Animator>());
        }
        return mini;
    }

    /// <summary>
    /// A component counts as draining while its animator's Draining bool is set.
    /// </summary>
    private static bool Draining(Component c) { return c.GetComponent<Animator>().GetBool("Draining"); }

    /// <summary>
    /// A one-clip collection named after the clip, so log lines such as "Mini plays one shot slurp"
    /// show which collection played.
    /// </summary>
    private static AudioClipCollection Clips(string clip) {
        return Asset<AudioClipCollection>(clip, "clips", new[] { AudioClip.Create(clip, 100, 1, 100, false) });
    }

    [Fact]
    public void AgentFollowsTheBestTargetInRangeAndSightAndConsumesMarkers() {
        Groups();
        var m = Enemy();
        var a = Obj("A", 10f).transform;
        var b = Obj("B", 0f, -50f).transform;
        var wall = Obj("Wall", 1.5f);
        wall.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 100f);
        var agent = m.GetComponent<NavMeshAgent>();
        // Target a is detected within 5 units and kept for 0.5 s after sight is lost. Starting 10
        // units away, it is out of range, so only b can be followed at first.
        m.SetNavTarget(new NavTarget { transform = a, detectionRange = 5f, agentStoppingDistance = 10f, lastSightedTimeOut = 0.5f });
        m.SetNavTarget(Target(b, 1));
        Host.Run(0.2f);
        Assert.Same(b, m.GetTarget);
        // 3.5 is the speed while following b; once a is followed, the speed reads 7.
        Assert.Equal(3.5f, agent.speed);
        // At 3 units a is inside its range, but the wall at x = 1.5 stands between them on layer
        // 8, so sight is blocked and b is kept.
        a.position = m.transform.position + new Vector3(3f, 0f, 0f);
        wall.layer = 8;
        Host.Frame();
        Assert.Same(b, m.GetTarget);
        // With the wall off the sight layer, a is both in range and seen, so it takes over from b.
        wall.layer = 0;
        Host.Frame();
        Assert.Same(a, m.GetTarget);
        Assert.Equal(7f, agent.speed);
        // Blocking sight again starts a's 0.5 s timeout: a is still followed after 0.4 s and
        // replaced by b by 0.6 s.
        wall.layer = 8;
        Host.Run(0.4f);
        Assert.Same(a, m.GetTarget);
        Host.Run(0.2f);
        Assert.Same(b, m.GetTarget);
        wall.layer = 0;
        // Sight is clear but a moves 30 units further away; the test expects a to be kept after
        // 0.9 s and replaced by b by 1.1 s.
        a.position += new Vector3(30f, 0f, 0f);
        Host.Run(0.9f);
        Assert.Same(a, m.GetTarget);
        Host.Run(0.2f);
        Assert.Same(b, m.GetTarget);

        // 2.75 away, it arrives on a path refresh.
        var marker = m.SetNavMarker(m.transform.position + new Vector3(0f, 0f, 2.75f), Asset<NavTargetSettings>("Go"));
        Host.Run(1f);
        // The reached marker has been destroyed, and Unity's == reports a destroyed object as
        // null.
        Assert.True(marker == null);
        Assert.Same(b, m.GetTarget);
        // ClearTarget(1) drops the priority-1 target b; with nothing left, the agent stops with
        // zero velocity within 0.1 s.
        m.ClearTarget(1);
        Host.Run(0.1f);
        Assert.True(m.IsStopped && agent.velocity == Vector3.zero);
    }

    [Fact]
    public void FrozenAgentHoldsUntilReleased() {
        var m = Enemy();
        m.SetNavTarget(Target(Obj("B", 0f, 50f).transform, 0));
        var t = m.transform;
        // FreezeMovement holds the agent at z = 0 even though its target waits 50 units ahead.
        m.FreezeMovement(true);
        Host.Run(0.5f);
        Assert.Equal(0f, t.position.z);
        m.FreezeMovement(false);
        Host.Run(0.5f);
        var z = t.position.z;
        // FreezeNavigation holds the agent wherever it has got to. z must exceed 1 after the first
        // 0.5 s of travel and keep growing once navigation is released.
        m.FreezeNavigation(true);
        Host.Run(0.5f);
        Assert.Equal(z, t.position.z);
        m.FreezeNavigation(false);
        Host.Run(0.5f);
        Assert.True(z > 1f && t.position.z > z);
    }

    [Fact]
    public void IdleAgentWandersToRandomMarkersUntilAnotherTargetTakesOver() {
        Groups();
        var m = Enemy();
        // The wanderer waits 2 to 3 s between wanders and places markers within a radius of 4. It
        // follows them at Quaternary priority with a 0.1 stopping distance.
        var w = Add<NavMeshWander>(m.gameObject, "_movement", m, "_wanderTimeRange", new Vector2(2f, 3f), "_wanderRadius", 4f,
            "_navTargetSettings", Asset<NavTargetSettings>("Wander", "priority", TargetPriority.Quaternary, "agentStoppingDistance", 0.1f));
        Host.Run(0.1f);
        // The first wander marker is parented under the GroupManager's marker group and lies no
        // more than 5.7 from the origin, where the agent starts.
        var marker = w.Target;
        Assert.Same(GroupManager.instance.NavMarkerGroup, marker.parent);
        Assert.InRange(marker.position.magnitude, 0f, 5.7f);
        // After the marker is reached and destroyed, the next wander begins only once the 2 to 3 s
        // wait has passed, checked against Time.time.
        Host.Run(1.5f);
        Assert.True(marker == null);
        while (!w.IsWandering) Host.Frame();
        Assert.InRange(Time.time, 2f, 3.1f);

        marker = w.Target;
        // A priority-0 player target takes over from the wander, and the wander marker is
        // destroyed within 0.04 s.
        m.SetNavTarget(Target(Obj("Player", 0f, 40f).transform, 0));
        Host.Run(0.04f);
        Assert.True(marker == null);
        // Clearing that target lets wandering start again.
        m.ClearTarget(0);
        while (!w.IsWandering) Host.Frame();
        marker = w.Target;
        // StopWandering destroys the current marker by the next frame and clears IsWandering.
        w.StopWandering();
        Host.Frame();
        Assert.True(marker == null && !w.IsWandering);
    }

    [Fact]
    public void EnemiesDrainAMiniUpToTheLimitUntilItIsImmuneOrDies() {
        var enemies = new MegaDrain[3];
        DrainableObject mini = null;
        // At most two drainers at a time. Death spawns the DieFX and Corpse prefabs and plays the
        // poof collection.
        Host.Build(() => mini = DrainScene(enemies, "_maxSimultaniousDrainers", 2, "_regenerate", 4f, "_dieFXPrefab", Host.Prefab("DieFX"),
            "_corpseObject", Host.Prefab("Corpse"), "_transformAudioClips", Clips("poof"), "_drainedAudioClips", Clips("slurp")));
        Set(mini, "_audioSource", mini.gameObject.AddComponent<AudioSource>());
        var anim = mini.GetComponent<Animator>();
        var fx = mini.GetComponent<ParticleSystem>();
        var move = mini.GetComponent<NavMeshMovement>();
        Host.Run(3f);
        // Three drainers against a limit of 2: E0 and E1 drain while E2 waits.
        Assert.Equal(new[] { true, true, false }, enemies.Select(Draining));
        // A drained mini plays its drain effect and has its movement disabled.
        Assert.True(anim.GetBool("Drained") && fx.isPlaying && !move.enabled);
        // Immunity releases every drainer and restores the mini within one frame.
        mini.DrainImmunity = true;
        Host.Frame();
        Assert.DoesNotContain(enemies, Draining);
        Assert.False(anim.GetBool("Drained") || fx.isPlaying || !move.enabled);
        Host.Run(3f);
        mini.DrainImmunity = false;
        // One drainer left, so the dying mini, still there until the frame's end, can be taken again.
        enemies[1].enabled = enemies[2].enabled = false;
        // With only E0 draining over 9.8 s, the slurp clip plays exactly twice.
        Host.Run(9.8f);
        Assert.Equal(2, Host.Log.Count(l => l == "Mini plays one shot slurp"));
        // Within 0.4 s more the mini dies. It is destroyed, no enemy keeps draining and a corpse
        // appears. The death effect is parked under the particle group, and poof plays from a
        // pooled audio source.
        Host.Run(0.4f);
        Assert.True(mini == null);
        Assert.DoesNotContain(enemies, Draining);
        Assert.NotNull(GameObject.Find("Corpse(Clone)"));
        Assert.Equal("DieFX(Clone)", GroupManager.instance.ParticleGroup.GetChild(0).name);
        Assert.Contains("PooledAudioSource plays poof", Host.Log);
    }

    [Fact]
    public void HealFieldHealsMinisInRangeAndTheirEffectLeavesWithThem() {
        DrainableObject mini = null, late = null;
        Host.Build(() => {
            mini = DrainScene(new MegaDrain[1]);
            var field = Obj("Field", 0f);
            // Heal field at the origin with a 3-unit range; the mini at x = 0 and the later mini
            // at x = -2 both fall inside it.
            Add<HealField>(field, "_renderer", field.AddComponent<Renderer>(), "_range", 3f, "_healFX", Host.Prefab("HealFX"));
        });
        // After 12 s the healed mini carries a HealFX clone as its first child.
        Host.Run(12f);
        Assert.Equal("HealFX(Clone)", mini.transform.GetChild(0).name);
        // A mini created after the field still gets the effect within 0.04 s.
        Host.Build(() => late = Mini("Late", -2f));
        Host.Run(0.04f);
        Assert.Equal(1, late.transform.childCount);
        // Moving the mini to x = 20, outside the 3-unit range, removes its effect on the next
        // frame.
        mini.transform.position = new Vector3(20f, 0f, 0f);
        Host.Frame();
        Assert.Equal(0, mini.transform.childCount);
    }

    [Fact]
    public void ImpactsKnockEnemiesAwayStunsAndBandAidsHoldThem() {
        Groups();
        var m = Enemy();
        var go = m.gameObject;
        go.AddComponent<BoxCollider>();
        m.SetNavTarget(Target(Obj("Player", 0f, 50f).transform, 0));
        // The status effects drive the same movement, a drain component and the shared animator.
        var enemy = Add<MegaStatusEffects>(go, "_movement", m, "_drain", Add<MegaDrain>(go, "_animator", go.GetComponent<Animator>()), "_animator", go.GetComponent<Animator>());
        var t = go.transform;
        Host.Run(0.2f);
        // A 1 s knockout stun, then an impact from 1 unit to the enemy's left with force 10,
        // pushes it along +x.
        enemy.SendMessage("KnockoutStun", 1f);
        var p = t.position;
        enemy.OnImpact(p + Vector3.left, 10f);
        Host.Run(0.9f);
        // While stunned the enemy cannot drain and makes no headway toward the player along z. It
        // ends about 2 units along x.
        Assert.True(enemy.GetComponent<Animator>().GetBool("Stunned") && !enemy.GetComponent<MegaDrain>().enabled);
        Assert.Equal(p.z, t.position.z);
        Assert.InRange(t.position.x, 1.9f, 2.1f);
        // At 1.1 s the 1 s stun is over and the enemy walks toward the player again.
        Host.Run(0.2f);
        Assert.True(t.position.z > p.z);

        // A trigger band-aid of durability 1 at the enemy's spot sticks to it on the next frame,
        // after which CanStick is false.
        var bandAid = Obj("BandAid", t.position.x, t.position.z);
        bandAid.AddComponent<BoxCollider>().isTrigger = true;
        Add<BandAid>(bandAid, "_destroyFXPrefab", Host.Prefab("Shreds"), "_durability", 1f);
        Host.Frame();
        Assert.False(enemy.CanStick);
        p = t.position;
        // The band-aid holds the enemy still for 0.9 s; by 1.2 s it is destroyed and the enemy
        // moves on.
        Host.Run(0.9f);
        Assert.Equal(p.z, t.position.z);
        Host.Run(0.3f);
        Assert.True(bandAid == null && t.position.z > p.z);
    }

    [Fact]
    public void GameOverMinisWalkToTheDanceFloorAndDanceThere() {
        var floor = Host.Prefab("DanceFloor");
        var mini = Host.Prefab("Mini");
        Add<MiniManiaDance>(mini, "_movement", Walker(mini), "_animator", mini.GetComponent<Animator>());
        // The dance target needs neither sight nor proximity, and the mini stops within 2 units of
        // it.
        var settings = Asset<NavTargetSettings>("Dance", "agentStoppingDistance", 2f, "needsLineOfSight", false, "needsDetectionProximity", false);
        Add<GameOverLevelController>(new GameObject("GameOver"), "_navTargetSettings", settings, "dancePrefab", floor, "miniPrefab", mini,
            "_spawnPoints", new[] { Obj("Spawn", 0f).transform }, "_congratsText", new GameObject("Congrats"), "_gameoverText", new GameObject("Text"));
        Host.Run(0.1f);
        // With one spawn point, exactly one dancer exists after 0.1 s.
        var anim = Object.FindObjectsOfType<MiniManiaDance>().Single().GetComponent<Animator>();
        Host.Run(3f);
        // Within 3 s the dancer reaches the floor, inside the 2-unit stopping distance, and dances
        // either Rap or JPop.
        Assert.InRange(Vector3.Distance(anim.transform.position, floor.transform.position), 0f, 2f);
        Assert.True(anim.GetBool("Dance"));
        Assert.Contains(anim.GetInteger("DanceType"), new[] { (int) DanceType.Rap, (int) DanceType.JPop });
        // After 30 more seconds the dance has ended.
        Host.Run(30f);
        Assert.False(anim.GetBool("Dance"));
    }

    [Fact]
    public void HakaBuffTellsItsParentAndLetsItsParticlesFade() {
        Groups();
        var ear = new GameObject("Player").AddComponent<HakaEar>();
        var buff = new GameObject("Haka");
        buff.transform.parent = ear.transform;
        var music = new GameObject("Music").AddComponent<ParticleSystem>();
        music.transform.parent = buff.transform;
        // A 2 s buff parented under the player, with the music particles as a child of the buff.
        Add<HakaBuff>(buff, "_musicParticleSystem", music).Duration = 2f;
        Host.Frame();
        Assert.True(music.isPlaying);
        while (ear.Heard.Count < 2) Host.Frame();
        Assert.InRange(Time.time, 2f, 2.05f);
        Assert.Equal(new[] { true, false }, ear.Heard);
        // At the end the music is moved under the particle group and stopped, so it fades apart
        // from the buff. Both are gone 0.04 s later.
        Assert.Same(GroupManager.instance.ParticleGroup, music.transform.parent);
        Assert.False(music.isPlaying);
        Host.Run(0.04f);
        Assert.True(music == null && ear.transform.childCount == 0);
    }
}
