/*
 * Drives each player ability through the sticker UI the way a touch would: drag a sticker, point
 * at a spot on the ground, then release. Setup builds a small level: managers, a disabled
 * LevelController, a camera 40 units up looking straight down, a canvas with two stickers, and a
 * player carrying the abilities under test. Wire and Make fill a component's empty fields by
 * reflection, so each ability finds the children, prefabs and assets it expects. Layers are fixed
 * so masks can pick targets: player 8, enemies 9, crates 10. Dispose fails a test if the log holds
 * any line that starts with "Exception" or "Error".
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Host;
using static Xunit.Assert;

public class AbilityTests : GameTest {
    /// <summary>
    /// The game's own assembly: Wire walks only types from it, and Make refuses to add a missing
    /// component whose type comes from it.
    /// </summary>
    static readonly Assembly Game = typeof(PlayerAbility).Assembly;
    /// <summary>
    /// The colour a sticker's icon takes while it is dimmed: white at a quarter alpha.
    /// </summary>
    static readonly Color Off = new Color(1f, 1f, 1f, 0.25f);
    AbilityStickerHolder _holder;
    GameObject _pl;
    /// <summary>
    /// One pointer event serves every gesture, so End passes on the position of the last drag.
    /// </summary>
    readonly PointerEventData _e = new PointerEventData(null);

    // Fills empty serialized references as a scene would: own components, children, prefabs, assets.
    static GameObject Wire(GameObject go) {
        // Climbs each component's type chain only while the type is from the game, so Unity's own
        // base classes are skipped. DeclaredOnly keeps a field from being seen twice, and a field
        // that already holds a value is left alone.
        foreach (var c in go.GetComponents<MonoBehaviour>())
            for (var t = c.GetType(); t.Assembly == Game; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null) f.SetValue(c, Make(go, f.FieldType, f.Name));
        return go;
    }

    /// <summary>
    /// Picks by field type, then name. A GameObject field whose name contains "Prefab" gets a
    /// prefab, "_cursor" gets a free root object, and any other name gets a child named after the
    /// field. A Transform field such as _stickerRect gets that child's transform. A component field
    /// takes one already on go; otherwise a child carrying it is added, unless the type is from the
    /// game, which stays null.
    /// </summary>
    static object Make(GameObject go, Type t, string n) {
        if (t == typeof(GameObject[])) return new[] { Child(go, n) };
        if (t == typeof(GameObject)) return n.Contains("Prefab") ? Prefab(n) : n == "_cursor" ? new GameObject(n) : Child(go, n);
        if (t == typeof(AudioClip)) return Clip(n);
        if (typeof(ScriptableObject).IsAssignableFrom(t)) {
            var s = ScriptableObject.CreateInstance(t);
            if (s is AudioClipCollection a) a.clips = new[] { Clip(n) };
            if (s is AbilitySettings x) { x.icon = new Sprite(); x.cooldown = 1f; }
            return s;
        }
        if (typeof(Transform).IsAssignableFrom(t)) return Child(go, n).transform;
        return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) ?? (t.Assembly == Game ? null : Child(go, n).AddComponent(t)) : null;
    }

    /// <summary>
    /// 100 samples at 100 Hz in one channel, so the clip lasts one second.
    /// </summary>
    static AudioClip Clip(string n) => AudioClip.Create(n, 100, 1, 100, false);

    /// <summary>
    /// Gives the child its parent's transform type, so children of canvas objects get
    /// RectTransforms. Passing false keeps it at the parent's local origin.
    /// </summary>
    static GameObject Child(GameObject go, string n) {
        var c = new GameObject(n, go.transform.GetType());
        c.transform.SetParent(go.transform, false);
        return c;
    }

    static GameObject Obj(string n, int layer, Vector3 p, params Type[] ts) {
        GameObject g = null;
        // The layer is set before Wire, and the position is set after it, so the wired children
        // move with the object.
        Build(() => Wire(g = new GameObject(n, ts) { layer = layer }).transform.position = p);
        return g;
    }

    static GameObject Trigger(string n, params Type[] ts) {
        // The BoxCollider goes first and is made a trigger before the prefab's other fields are
        // wired.
        var p = Prefab(n, ts.Prepend(typeof(BoxCollider)).ToArray());
        p.GetComponent<BoxCollider>().isTrigger = true;
        return Wire(p);
    }

    static Vector3 P(GameObject g) => g.transform.position;
    /// <summary>
    /// Takes the ground coordinates first and the height last, so V(0f, 15f, 2f) is (0, 2, 15).
    /// </summary>
    static Vector3 V(float x, float z, float y = 0f) => new Vector3(x, y, z);
    static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.01f;
    static bool Stunned(GameObject e) => e.GetComponent<Animator>().GetBool("Stunned");
    /// <summary>
    /// Stands half a unit up on layer 10.
    /// </summary>
    static GameObject Crate(float x, float z) => Obj("Crate", 10, V(x, z, 0.5f), typeof(BoxCollider), typeof(BreakableObject));

    /// <summary>
    /// Shared by the player and every enemy.
    /// </summary>
    static readonly Type[] Walker = { typeof(NavMeshAgent), typeof(Animator), typeof(NavMeshMovement), typeof(CapsuleCollider) };

    static GameObject Enemy(float x, float z) {
        var e = Obj("Enemy", 9, V(x, z), Walker.Append(typeof(MegaStatusEffects)).ToArray());
        e.tag = "Enemy";
        return e;
    }

    // A level's camera, groups and two ability stickers, and a player with these abilities on them.
    T Setup<T>(params Type[] more) where T : PlayerAbility {
        Build(() => {
            new GameObject("Managers", typeof(GroupManager), typeof(AudioManager));
            // LevelController.instance is still used by the tests to pause, but the controller
            // itself is disabled.
            new GameObject("Level").AddComponent<LevelController>().enabled = false;
            var cam = Obj("Camera", 0, V(0f, 0f, 40f), typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            _holder = Child(canvas, "Holder").AddComponent<AbilityStickerHolder>();
            for (int i = 0; i < 2; i++) {
                // Puts the stickers at screen x 100 and 300, both at y 100.
                var s = Obj("Sticker" + i, 5, new Vector3(100f + 200f * i, 100f), typeof(RectTransform), typeof(AudioSource), typeof(AbilityStickerDrag));
                s.transform.SetParent(_holder.transform);
                Set(s.GetComponent<AbilityStickerDrag>(), "_canvas", canvas.GetComponent<Canvas>());
            }
            _pl = Obj("Player", 8, Vector3.zero, Walker.Concat(new[] { typeof(PlayerPush), typeof(AudioSource), typeof(T) }).Concat(more).ToArray());
        });
        var abilities = _pl.GetComponents<PlayerAbility>();
        // Sticker i gets the i-th PlayerAbility in the order GetComponents returns them; the tests
        // expect T on sticker 0 and the extra type on sticker 1.
        for (int i = 0; i < abilities.Length; i++) S(i).SetAbility(abilities[i]);
        Frame();
        return _pl.GetComponent<T>();
    }

    AbilityStickerDrag S(int i) => _holder.GetSticker(i);
    /// <summary>
    /// Both children come from Wire, named after the sticker's fields.
    /// </summary>
    Transform Rect(int i) => S(i).transform.Find("_stickerRect");
    Image Icon(int i) => S(i).transform.Find("_abilityIconImage").GetComponent<Image>();
    /// <summary>
    /// True while the first sticker's icon is less than full.
    /// </summary>
    bool Cooling => Icon(0).fillAmount < 1f;
    Animator Anim => _pl.GetComponent<Animator>();
    Vector3 Pos => _pl.transform.position;
    GameObject Part(string n) => _pl.transform.Find(n).gameObject;

    void Drag(int i, float dx) {
        // The pointer sits dx to the right of the sticker, so Drag(0, 50f) puts it at x 150 and
        // Drag(0, 3f) puts it at x 103.
        _e.position = new Vector2(S(i).transform.position.x + dx, 100f);
        S(i).OnBeginDrag(_e);
        S(i).OnDrag(_e);
    }

    void End(int i = 0) => S(i).OnEndDrag(_e);

    /// <summary>
    /// Releases without pointing anywhere, which fires abilities that need no target.
    /// </summary>
    void Tap() { Drag(0, 50f); End(); Frame(); }

    /// <summary>
    /// Aims at the ground spot (x, z) through its screen point and holds the aim for the given time
    /// before releasing.
    /// </summary>
    void Fire(float x, float z, float aim = 0.4f) {
        Drag(0, 50f);
        Point(ScreenPoint(V(x, z)));
        Run(aim);
        End();
    }

    /// <summary>
    /// Calls Frame before each sample and returns the largest of the samples.
    /// </summary>
    static float Max(Func<float> f, int frames) => Enumerable.Range(0, frames).Max(_ => { Frame(); return f(); });

    public override void Dispose() => DoesNotContain(Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));

    [Fact]
    public void StickerDragActivatesLocksAndCoolsDown() {
        var bandAid = Setup<ElijahAbilityBandAid>(typeof(DummyAbility));
        var box = Obj("Box", 0, Vector3.forward, typeof(BoxCollider), typeof(AudioSource), typeof(PushableObject)).GetComponent<PushableObject>();
        Same(bandAid.IconSprite, Icon(0).sprite);
        True(Rect(0).gameObject.activeSelf);
        // Sets the player pushing the box so the test can check that aiming lets go of it.
        _pl.GetComponent<PlayerPush>().Activate(box, Vector3.back);
        Frame();
        True(box.Occupied);

        Drag(0, 50f);
        Frame();
        True(bandAid.IsAiming && !box.Occupied);
        Equal(150f, Rect(0).position.x);
        // While one sticker is dragged, the other is dimmed.
        Equal(Off, Icon(1).color);

        End();
        Frame();
        // After release the rectangle is collapsed at its origin. It grows back to full size as
        // the cooldown ends.
        True(Rect(0).localScale == Vector3.zero && Rect(0).localPosition == Vector3.zero);
        Equal(Off, Icon(0).color);
        // Cooling has not started on the frame of release.
        False(Cooling);

        Run(0.6f);
        InRange(Icon(0).fillAmount, 0f, 0.2f);
        Equal(Color.white, Icon(0).color);
        Equal(Color.white, Icon(1).color);
        Run(1f);
        Equal(1f, Icon(0).fillAmount);
        True((Rect(0).localScale - Vector3.one).magnitude < 0.05f);
    }

    [Fact]
    public void DummyFiresAtOnceUnlessDisabledPausedShortOrCooling() {
        Setup<DummyAbility>(typeof(DummyAbility));
        // The second dummy is disabled, so its sticker is dimmed and dragging it leaves its fill
        // at 1.
        _pl.GetComponents<DummyAbility>()[1].IsDisabled = true;
        Frame();
        Equal(Off, Icon(1).color);
        Drag(1, 50f);
        End(1);
        // A tap during pause must not fire.
        LevelController.instance.Paused = true;
        Tap();
        LevelController.instance.Paused = false;
        // A 3-pixel drag follows the pointer but is too short to fire, and the sticker snaps back
        // on release.
        Drag(0, 3f);
        Equal(103f, Rect(0).position.x);
        End();
        Frame();
        True(Rect(0).localPosition == Vector3.zero);
        Equal(1f, Icon(1).fillAmount);
        False(Cooling);

        Tap();
        True(Cooling);
        Run(0.5f);
        float fill = Icon(0).fillAmount;
        // A tap during cooldown does not restart it, so the fill keeps rising.
        Tap();
        True(Icon(0).fillAmount > fill);
        Run(0.6f);
        Tap();
        True(Cooling);
    }

    [Fact]
    public void TelekinesisThrowsTheBookAtTheCursor() {
        var prefab = Trigger("Book", typeof(Rigidbody), typeof(Animator), typeof(AgnesThrowableBook));
        prefab.GetComponent<Rigidbody>().useGravity = false;
        // The book checks hits only on layer 9, the enemies; the crate at (21, 3) is still
        // expected to break.
        Set(prefab.GetComponent<AgnesThrowableBook>(), "_hitCheckLayerMask", 1 << 9);
        Set(Setup<AgnesAbilityTelekinesis>(), "_throwPrefab", prefab);
        GameObject e = Enemy(20f, 0f), c = Crate(21f, 3f);
        Fire(20f, 0f, 0.6f);
        var book = GameObject.Find("Book(Clone)");
        Frame();
        True(Cooling);
        Run(0.5f);
        True(book == null && c == null);
        True(Stunned(e) && P(e).x > 20.5f);
    }

    [Fact]
    public void MustacheReachesTheCursorRewindsOnASolidHitAndPullsAnEnemy() {
        var a = Setup<BandidoAbilityMustachePull>();
        var root = Child(_pl, "Root");
        root.transform.localScale = Vector3.one * 2.5f;
        var tip = Child(root, "Tip").transform;
        // 3 << 9 sets bits 9 and 10, so the whip checks both enemies and crates.
        Set(a, "_whipRoot", root.transform, "_whipTip", tip, "_whipCheckLayerMask", 3 << 9);
        Fire(0f, 16f);
        // With nothing in the way, the tip gets within reach of the cursor at z 16.
        InRange(Max(() => tip.position.z, 15), 15f, 16.1f);
        True(Cooling);

        Run(1.1f);
        var c = Crate(0f, 8f);
        Fire(0f, 16f);
        // The crate at z 8 stops the tip short, between 5 and 9, and breaks.
        InRange(Max(() => tip.position.z, 10), 5f, 9f);
        True(c == null && Cooling);

        Run(1.1f);
        var e = Enemy(9f, 0f);
        Fire(9f, 0f);
        Run(0.5f);
        // The enemy at x 9 is pulled toward the player.
        True(P(e).x < 8f);
    }

    [Fact]
    public void SmellyBreathSendsACloudThatStuns() {
        Set(Setup<BandidoAbilitySmellyBreath>(), "_stinkCloudPrefab", Prefab("Cloud", typeof(StinkCloud)));
        var e = Enemy(0f, 15f);
        Drag(0, 50f);
        Frame();
        // The cheeks show only while aiming.
        True(Part("_cheeks").activeSelf);
        Fire(0f, 15f, 0.2f);
        False(Part("_cheeks").activeSelf);
        Run(0.3f);
        // At 0.3 s the cloud has not yet reached the enemy at z 15.
        True(Cooling && !Stunned(e));
        Run(1.5f);
        var cloud = GameObject.Find("Cloud(Clone)");
        // The cloud stops over the cursor at height 2 and stuns the enemy there.
        True(Near(P(cloud), V(0f, 15f, 2f)) && Stunned(e));
        Run(3.5f);
        True(cloud == null);
    }

    [Fact]
    public void SwingArcsToTheCursorAndLandsWithAnImpact() {
        Setup<BobAbilitySwing>();
        GameObject e = Enemy(3f, 20f), c = Crate(-2f, 21f);
        var movement = _pl.GetComponent<NavMeshMovement>();
        Fire(0f, 20f);
        False(movement.enabled);
        // The swing arcs higher than 5 units before it lands on the cursor, breaking the crate at
        // (-2, 21).
        True(Max(() => Pos.y, 15) > 5f);
        True(Near(Pos, V(0f, 20f)) && c == null);
        Run(0.3f);
        True(P(e).x > 4f);
        True(movement.enabled && Cooling);
    }

    [Fact]
    public void BandAidsHoldEnemiesWearOutAndAtMostThreeStay() {
        var prefab = Trigger("BandAid", typeof(BandAid));
        Set(prefab.GetComponent<BandAid>(), "_durability", 3f);
        Set(Setup<ElijahAbilityBandAid>(), "_bandAidPrefab", prefab);
        var e = Enemy(0f, 10f);
        // The method group is kept as a delegate so each call finds the band-aids present at that
        // moment.
        Func<BandAid[]> placed = UnityEngine.Object.FindObjectsOfType<BandAid>;
        Fire(5f, 0f);
        var first = placed().Single();
        True(Near(first.transform.position, V(5f, 0f)));
        Run(0.6f);
        True(Cooling);
        // Three more band-aids, 1.6 s apart, make four placed in all.
        foreach (var z in new[] { -5f, 5f, 10f }) {
            Run(1.6f);
            Fire(0f, z);
        }
        Run(1f);
        // The oldest is gone and three stay; the one at z 10 holds the enemy there.
        True(first == null && placed().Length == 3);
        True(Stunned(e));
        // With a durability of 3, one wears out and the enemy is freed.
        Run(2.2f);
        Equal(2, placed().Length);
        False(Stunned(e));
    }

    [Fact]
    public void TumbleRunsAndTripsNearTheCursorOrBonks() {
        // Enemies on layer 9 are tripped; crates on layer 10 stop the tumble.
        Set(Setup<ElijahAbilityTumble>(), "_enemyCheckLayerMask", 1 << 9, "_hitCheckLayerMask", 1 << 10);
        GameObject e = Enemy(1.5f, 7f), c = Crate(0f, -3f);
        Fire(0f, 15f);
        Run(1f);
        True(Anim.GetBool("TumbleFall"));
        InRange(Pos.z, 12f, 19f);
        True(P(e).x > 2f);
        Run(1f);
        True(Cooling);

        Run(1f);
        // Aiming behind the crate at z -3 makes the tumble hit it; the player ends on the positive
        // side of z.
        Fire(0f, -40f);
        Run(1f);
        True(Anim.GetBool("TumbleCollision") && c == null);
        True(Pos.z > 0f);
        Run(1f);
        True(Cooling);
    }

    [Fact]
    public void PunchDashesToTheCursorAndBonks() {
        // The impact point (0, 0, 2) is given in the player's frame.
        Set(Setup<FractalFredAbilityPunch>(), "_enemyCheckLayerMask", 1 << 9, "_hitCheckLayerMask", 1 << 10, "_impactPosition", V(0f, 2f));
        GameObject e = Enemy(1.5f, 6f), c = Crate(1f, 16f);
        var trail = Part("_punchTrail").GetComponent<TrailRenderer>();
        Fire(0f, 15f);
        True(trail.enabled);
        Run(0.6f);
        InRange(Pos.z, 11f, 12.6f);
        // The crate at z 16 lies beyond the cursor at z 15 yet still breaks; the enemy near the
        // path is knocked aside.
        True(c == null && P(e).x > 2f);
        False(Cooling);
        Run(0.5f);
        True(Cooling);
        False(Anim.GetBool("Punch") || trail.enabled);
    }

    [Fact]
    public void PinUpWalksThenEnemiesIgnoreAvoidance() {
        Setup<AgnesAbilityPinUp>();
        // The group settings let the ability tell the player from the enemy.
        Set(_pl.AddComponent<GroupObject>(), "_myGroup", GroupType.Player);
        var e = Enemy(0f, 10f);
        Set(e.AddComponent<GroupObject>(), "_myGroup", GroupType.Enemy);
        e.AddComponent<NavMeshAvoidance>();
        var movement = _pl.GetComponent<NavMeshMovement>();
        Tap();
        True(movement.IsFrozen);
        Run(1.6f);
        True(!movement.IsFrozen && Anim.GetBool("WalkSexy"));
        // The enemy is moved close while the player walks; it stays at z 3 until the ability ends,
        // then avoidance pushes it off.
        e.transform.position = V(0f, 3f);
        Run(0.5f);
        Equal(3f, P(e).z);
        False(Cooling);
        Run(0.5f);
        True(Cooling && !Anim.GetBool("WalkSexy"));
        Run(0.3f);
        True(P(e).z > 3.5f);
    }

    [Fact]
    public void BeardnadoSpinsAndImpactsInRangeThenStops() {
        Set(Setup<BobAbilityBeardnado>(), "_hitCheckLayerMask", 1 << 9);
        // The enemy at x 60 is out of range and must not move.
        GameObject e = Enemy(4f, 0f), far = Enemy(60f, 0f);
        var movement = _pl.GetComponent<NavMeshMovement>();
        var capsule = _pl.GetComponent<CapsuleCollider>();
        Tap();
        Run(1f);
        True(movement.IsFrozen && Anim.GetBool("Tornado") && capsule.isTrigger);
        True(_pl.transform.rotation != Quaternion.identity);
        True(Vector3.Distance(P(e), V(4f, 0f)) > 1.5f);
        Equal(60f, P(far).x);
        False(Cooling);
        Run(4.1f);
        False(movement.IsFrozen || Anim.GetBool("Tornado") || capsule.isTrigger);
        True(Cooling);
    }

    [Fact]
    public void WhirlwindHitsWhatIsNearThenStops() {
        // The hit mask covers enemies and crates within 3 units.
        Set(Setup<FractalFredAbilityWhirlwind>(), "_hitLayerMask", 3 << 9, "_hitCheckRadius", 3f);
        GameObject e = Enemy(2f, 0f), c = Crate(-2f, 0f);
        Tap();
        Run(1f);
        True(Anim.GetBool("SpinToWin") && c == null);
        True(P(e).x > 3.4f);
        Run(4.1f);
        True(Cooling && !Anim.GetBool("SpinToWin"));
        // The enemy is put back in range after the spin; it stays put, so hits have stopped.
        e.transform.position = V(2f, 0f);
        Run(0.3f);
        Equal(2f, P(e).x);
    }
}
