/*
 * Tests for gameplay components placed on the x–z plane. Helpers create GameObjects at y = 0, add
 * components and assign private fields from name/value pairs through Set inside Host's Build. Each
 * test then advances time with Frame or Run, or sends the component messages such as OnHit and
 * OnWhip. It checks animator bools, enabled flags, positions, destroyed objects and Host.Log
 * entries. The static import of Host makes Frame, Run, Build, Prefab, Press and Log available
 * without qualification.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;
using static UnityEngine.Host;

public class ObjectTests : GameTest {
    /// <summary>
    /// The field pairs in f go to Set unchanged, in the same alternating name/value form used
    /// throughout.
    /// </summary>
    static T Add<T>(GameObject go, params object[] f) where T : Component {
        T c = null;
        Build(() => c = Set(go.AddComponent<T>(), f));
        return c;
    }
    static GameObject Go(string n, float x = 0, float z = 0, int layer = 0) {
        var g = new GameObject(n) { layer = layer };
        g.transform.position = V(x, z);
        return g;
    }
    static Vector3 V(float x, float z = 0) => new Vector3(x, 0, z);
    static T C<T>(string n) where T : Component => Go(n).AddComponent<T>();
    static BoxCollider Box(string n, float x, float z = 0, int layer = 0) => Go(n, x, z, layer).AddComponent<BoxCollider>();
    static AudioClip Clip(string n) => AudioClip.Create(n, 100, 1, 100, false);
    /// <summary>
    /// A walker is a box-collided object whose NavMeshMovement drives its own NavMeshAgent and
    /// Animator.
    /// </summary>
    static NavMeshMovement Walker(string n, float x, float z, int layer = 0) {
        var go = Box(n, x, z, layer).gameObject;
        return Add<NavMeshMovement>(go, "_agent", go.AddComponent<NavMeshAgent>(), "_animator", go.AddComponent<Animator>());
    }
    static T UI<T>(string n) where T : Component => new GameObject(n, typeof(RectTransform)).AddComponent<T>();

    /// <summary>
    /// The defaults come first and f is appended after them, so a caller can list a field such as
    /// _toggleOnPress again to replace its default. The 1 &lt;&lt; 8 mask matches the test, where a
    /// layer-0 crate leaves the button up and a layer-8 box presses it.
    /// </summary>
    static FloorButton Button(string n, float x, params object[] f) {
        var go = Go(n, x);
        return Add<FloorButton>(go, new object[] { "_animator", go.AddComponent<Animator>(), "_renderer", go.AddComponent<Renderer>(),
            "_audio", go.AddComponent<AudioSource>(), "_switchDownSFX", Clip("down"), "_switchUpSFX", Clip("up"),
            "_hitCheckLayerMask", 1 << 8, "_toggleOnPress", new Switchable[0], "_resetOnPress", new Switchable[0] }.Concat(f).ToArray());
    }
    static bool Down(FloorButton b) => b.GetComponent<Animator>().GetBool("Pressed");
    static Color Tint(FloorButton b) => b.GetComponent<Renderer>().material.GetColor("_Color");

    [Fact]
    public void FloorButtonIsPressedByWhatStandsOnItOrHeldAndDrivesItsChains() {
        // The reset lever is powered beforehand so that a press visibly unpowers it. Releasing the
        // button does not undo the toggle, so toggled stays powered after the box leaves. The tint
        // follows the button, red when up and green when pressed.
        var toggled = Add<LeverSwitch>(Go("Toggled"), "_startState", SwitchState.Unpowered);
        var reset = Add<LeverSwitch>(Go("Reset"), "_startState", SwitchState.Unpowered);
        var button = Button("Button", 0, "_colorizeState", true, "_toggleOnPress", new Switchable[] { toggled }, "_resetOnPress", new Switchable[] { reset });
        reset.Toggle();
        Box("Crate", 0.5f);
        Frame();
        False(button.IsPowered());
        Equal(Color.red, Tint(button));

        var mini = Box("Mini", 1.2f, 0, 8);
        Frame();
        True(button.IsPowered() && Down(button) && toggled.IsPowered());
        False(reset.IsPowered());
        Equal(Color.green, Tint(button));

        mini.transform.position = V(3);
        Frame();
        False(button.IsPowered() || Down(button));
        True(toggled.IsPowered());
        Equal(Color.red, Tint(button));

        // The Timed button is pressed for one frame at x = 20 and holds power for
        // _pressedDuration, so it is still on at 0.9 s and off by 1.1 s. Stay starts pressed and
        // stays pressed until Reset. Late is toggled during the build, before any frame runs.
        var timed = Button("Timed", 20, "_pressedDuration", 1f);
        FloorButton stay = null;
        LeverSwitch late = null;
        Build(() => {
            stay = Button("Stay", 30, "_stayPressed", true, "_startsPressed", true);
            Set(stay, "_toggleOnPress", new Switchable[] { late = Set(C<LeverSwitch>("Late"), "_startState", SwitchState.Unpowered) });
        });
        True(late.IsPowered());
        mini.transform.position = V(20);
        Frame();
        mini.transform.position = V(25);
        Run(0.9f);
        True(timed.IsPowered() && stay.IsPowered() && Down(stay));
        Run(0.2f);
        False(timed.IsPowered());

        stay.Reset();
        Frame();
        False(stay.IsPowered() || Down(stay));
    }

    /// <summary>
    /// A door's animator, collider and NavMeshObstacle are all passed in, so Shut can read all
    /// three.
    /// </summary>
    static Door MakeDoor(float x, Switchable power, Door.DoorState start) {
        var go = Box("Door", x).gameObject;
        return Add<Door>(go, "_obstacle", go.AddComponent<NavMeshObstacle>(), "_animator", go.AddComponent<Animator>(),
            "_collider", go.GetComponent<Collider>(), "_powerSource", power, "_startState", start);
    }
    /// <summary>How many of animator, collider and obstacle say closed.</summary>
    static int Shut(Door d) => new[] { d.GetComponent<Animator>().GetBool("Closed"), d.GetComponent<Collider>().enabled, d.GetComponent<NavMeshObstacle>().enabled }.Count(b => b);

    /// <summary>
    /// A door's closed state follows its start state while unpowered and flips while powered. For
    /// example, the door that starts Open reads 0 at first and 3 once the lever is on. The All node
    /// needs both levers on, and the None node is on while neither lever is. The box at 5.5 is the
    /// one allowed to be crushed, and it is gone once the open door closes on it.
    /// </summary>
    [Fact]
    public void HitOrWhipFlipsTheLeverOnceABlowThatMovesItsDoorsAlsoThroughPowerNodesAndADoorCrushesABox() {
        var lever = Add<LeverSwitch>(Go("Lever"), "_startState", SwitchState.Unpowered);
        Add<HittableSwitch>(lever.gameObject, "_leverSwitch", lever);
        Door open = MakeDoor(5, lever, Door.DoorState.Open), shut = MakeDoor(10, lever, Door.DoorState.Closed);
        var other = Add<LeverSwitch>(Go("Other"), "_startState", SwitchState.Unpowered);
        var nodes = new[] { SwitchPowerNodeMode.All, SwitchPowerNodeMode.None }.Select(m => Add<PowerNode>(Go("Node"), "_nodes", new Switchable[] { lever, other }, "_mode", m)).ToArray();
        Door all = MakeDoor(15, nodes[0], Door.DoorState.Closed), none = MakeDoor(20, nodes[1], Door.DoorState.Closed);
        var fx = Prefab("Splinters");
        var boxes = new[] { 5.5f, 10.5f }.Select((x, i) => {
            var b = Box("Box", x);
            return Add<PushableObject>(b.gameObject, "_collider", b, "_audioSource", b.gameObject.AddComponent<AudioSource>(), "_DoorsDestroyBox", i == 0, "_BoxDestroyedFx", fx);
        }).ToArray();
        Frame();
        Equal((0, 3, 3, 0), (Shut(open), Shut(shut), Shut(all), Shut(none)));

        // One blow that hits twice flips the lever once.
        lever.SendMessage("OnHit");
        lever.SendMessage("OnHit");
        Run(0.6f);
        Equal((3, 0, 3, 3), (Shut(open), Shut(shut), Shut(all), Shut(none)));
        True(boxes[0] == null && boxes[1] != null);
        Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Splinters(Clone)");
        other.Impulse();
        Frame();
        Equal((0, 3), (Shut(all), Shut(none)));

        // Whipping the lever turns it off. The All door stays closed, and the None door stays
        // closed because the other lever is still on. Reset on the All node then reopens the None
        // door.
        lever.SendMessage("OnWhip", Vector3.zero);
        Frame();
        Equal((0, 3, 3, 3), (Shut(open), Shut(shut), Shut(all), Shut(none)));
        nodes[0].Reset();
        Frame();
        Equal((3, 0), (Shut(all), Shut(none)));
    }

    /// <summary>
    /// The prefab holds one piece at local x = 1, which waits 0.5 s and then shrinks over 0.5 s. At
    /// 0.74 s the piece has moved outward and is partly shrunk. By about 1.14 s every piece and
    /// shell is gone. Hit, whip and impact each replace their vase with a shell at the vase's x.
    /// </summary>
    [Fact]
    public void HitWhipOrImpactBreaksAnObjectIntoPiecesThatShrinkAndGo() {
        var broken = Prefab("Broken", typeof(BreakableExplode));
        broken.GetComponent<BreakableExplode>().explosionForce = 100f;
        var piece = new GameObject("Piece");
        piece.transform.SetParent(broken.transform);
        piece.transform.localPosition = V(1);
        Set(piece.AddComponent<BreakablePiece>(), "_rigidbody", piece.AddComponent<Rigidbody>(), "_scaleDelay", 0.5f, "_scaleTime", 0.5f);
        var vases = new[] { 0, 10, 20 }.Select(x => Add<BreakableObject>(Go("Vase", x), "_breakablePrefab", broken)).ToArray();
        vases[0].SendMessage("OnHit");
        vases[1].SendMessage("OnWhip", Vector3.zero);
        ((IImpactable) vases[2]).OnImpact(Vector3.zero, 5f);
        Frame();
        var shells = Object.FindObjectsOfType<BreakableExplode>();
        Equal(new[] { 0f, 10f, 20f }, shells.Select(s => s.transform.position.x).OrderBy(x => x));
        All(vases, v => True(v == null));

        var flying = shells[0].transform.GetChild(0);
        Run(0.74f);
        True(flying.localPosition.x > 1.2f);
        InRange(flying.localScale.x, 0.1f, 0.9f);
        Run(0.4f);
        Empty(Object.FindObjectsOfType<BreakablePiece>());
        Empty(Object.FindObjectsOfType<BreakableExplode>());
    }

    /// <summary>
    /// The push-check line runs from the box centre away from the anchor. For example, the anchor
    /// (0, -1.5) gives a line from (0, 0.5) to (0, 1).
    /// </summary>
    static PushableObject.PushPoint Anchor(float x, float z) => new PushableObject.PushPoint {
        enabled = true, anchorPosition = V(x, z), pushCheckLineStart = V(-x, -z) / 3, pushCheckLineEnd = V(-x, -z) / 1.5f
    };

    /// <summary>
    /// The player at (-3, -4) is about 3.9 from anchor (0, -1.5) and about 4.27 from (-1.5, 0). The
    /// nearer anchor is covered by the layer-9 crate, so the player takes (-1.5, 0) and pushes the
    /// box along +x. The box stops short of the wall at x = 5. The third point is left disabled.
    /// </summary>
    [Fact]
    public void AClickedBoxIsPushedFromTheNearestFreeAnchorUntilBlocked() {
        Add<GroupManager>(Go("Level"));
        var player = Walker("Player", -3, -4);
        Add<PlayerPush>(player.gameObject, "_movement", player, "_navTargetSettings", Asset<NavTargetSettings>("Walk"));
        var b = Box("Box", 0);
        var box = Add<PushableObject>(b.gameObject, "_pushPoints", new[] { Anchor(0, -1.5f), Anchor(-1.5f, 0), new PushableObject.PushPoint { anchorPosition = V(-2, -2) } }, "_collider", b,
            "_positionCheckLayerMask", 1 << 9, "_pushCheckLayerMask", 1 << 9, "_moveSmooth", 5f,
            "_audioSource", b.gameObject.AddComponent<AudioSource>(), "_audioClips", Asset<AudioClipCollection>("Scrape", "clips", new[] { Clip("scrape") }));
        Box("Crate", 0, -1.5f, 9);
        Box("Wall", 5, 0, 9);
        Frame();
        box.OnClick(player.gameObject);
        Run(3f);
        var at = box.transform.position;
        InRange(at.x, 3f, 3.5f);
        Equal(at + V(-1.5f), player.transform.position);
        True(player.IsFrozen && box.Occupied);
        Contains("Box plays scrape", Log);

        // Stopping the push leaves the box where it is, unfreezes the player, frees the box and
        // stops the scrape audio.
        player.SendMessage("StopPushing");
        Run(0.5f);
        Equal(at, box.transform.position);
        False(player.IsFrozen || box.Occupied || b.GetComponent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// The trigger sphere and the 1 &lt;&lt; 10 mask decide what the mine reacts to, and _lifeTime
    /// is its fuse.
    /// </summary>
    static Mine MakeMine(float x, float fuse) {
        var go = Go("Mine", x);
        go.AddComponent<SphereCollider>().isTrigger = true;
        return Set(go.AddComponent<Mine>(), "_particlePrefab", Prefab("Boom"), "_layerMask", 1 << 10, "_lifeTime", fuse);
    }

    /// <summary>
    /// The launched mine is between 2.5 and 3.2 high at 0.24 s and lands one unit behind, at (0, 0,
    /// -1), by 0.46 s. A layer-10 box without the Enemy tag does not set it off. The tagged enemy
    /// does, while the second mine goes off on its 0.5 s fuse. The blast moves the enemy past x =
    /// 1.2, and both explosions leave one object each under ParticleGroup.
    /// </summary>
    [Fact]
    public void ALaunchedMineArcsBehindAndGoesOffOnAnEnemyOrItsFuse() {
        Add<GroupManager>(Go("Level"));
        var enemy = Walker("Enemy", 0.8f, 0.3f, 10);
        enemy.tag = "Enemy";
        Add<MegaStatusEffects>(enemy.gameObject, "_movement", enemy);
        var mini = Box("Mini", -4, -1, 10);
        Mine mine = MakeMine(0, 10f), fused = MakeMine(20, 0.5f);
        var booms = new List<object>();
        foreach (var m in new[] { mine, fused }) {
            m.OnExploded += (s, e) => booms.Add(s);
            m.Launch(0f);
        }
        Run(0.24f);
        InRange(mine.transform.position.y, 2.5f, 3.2f);
        Run(0.22f);
        Equal(V(0, -1), mine.transform.position);
        mini.transform.position = V(0.5f, -1);
        Frame();
        Empty(booms);

        enemy.transform.position = V(0.8f, -1);
        Run(0.5f);
        Equal(new object[] { mine, fused }, booms);
        True(mine == null && fused == null);
        True(enemy.transform.position.x > 1.2f);
        Equal(2, GroupManager.instance.ParticleGroup.childCount);
    }

    /// <summary>
    /// HideRenderer and HideChildRenderers turn renderers off and then remove themselves after one
    /// frame. Each Space press flips the obstacle and renderer together, first off and then on. The
    /// fan is enabled after 0.5 s and spins at 90°/s about up. After about 1.5 s in total it has
    /// turned roughly 90°, so it faces close to +x, and the enabler has removed itself.
    /// </summary>
    [Fact]
    public void SmallComponentsDoTheirOneThing() {
        var cam = C<Camera>("Camera");
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(30, 45, 0);
        var label = C<FaceCamera>("Label");
        var fan = C<Rotator>("Fan");
        fan.Axis = Vector3.up;
        fan.Speed = 90f;
        fan.enabled = false;
        Set(fan.gameObject.AddComponent<DelayedBehaviourEnabler>(), "_startDelay", 0.5f, "_behavioursToEnable", new Behaviour[] { fan });
        var temp = Set(C<AutoDestroy>("Temp"), "_time", 1f).gameObject;
        var hidden = new GameObject("Hidden", typeof(Renderer), typeof(HideRenderer));
        var parent = C<Renderer>("Parent");
        C<Renderer>("Child").transform.SetParent(parent.transform);
        parent.gameObject.AddComponent<HideChildRenderers>();
        var sparks = C<ParticleSystem>("Sparks");
        sparks.Play();
        sparks.gameObject.AddComponent<ParticleStopper>().primarySystem = sparks;
        var toggle = C<ObstacleToggle>("Obstacle");
        toggle.obstacle = toggle.gameObject.AddComponent<NavMeshObstacle>();
        toggle.myRenderer = toggle.gameObject.AddComponent<Renderer>();
        var screen = UI<RawImage>("Screen");
        Set(screen.gameObject.AddComponent<UIWebCamTexture>(), "_targetImage", screen);
        Frame();
        True(label.transform.rotation == cam.transform.rotation);
        False(hidden.GetComponent<Renderer>().enabled || hidden.GetComponent<HideRenderer>() || parent.GetComponent<HideChildRenderers>());
        DoesNotContain(parent.GetComponentsInChildren<Renderer>(), r => r.enabled);
        var webcam = IsType<WebCamTexture>(screen.texture);
        True(webcam.isPlaying && screen.material.mainTexture == webcam);

        foreach (var on in new[] { false, true }) {
            Press(KeyCode.Space);
            Frame();
            Equal((on, on), (toggle.obstacle.enabled, toggle.myRenderer.enabled));
        }
        Run(0.8f);
        // AutoDestroy's 1 s has not run out at 0.8 s but has by 1.5 s. The sparks object goes only
        // after its system is stopped.
        True(temp && sparks);
        sparks.Stop();
        Run(0.7f);
        False(temp || sparks);
        InRange(Vector3.Angle(fan.transform.forward, Vector3.right), 0f, 10f);
        False(fan.GetComponent<DelayedBehaviourEnabler>());

        // GetAmbientColor captures the ambient colour at call time. SetAmbientColor restores that
        // red over the later blue and switches to Flat mode.
        var lighting = C<LevelLighting>("Lighting");
        RenderSettings.ambientLight = Color.red;
        lighting.GetAmbientColor();
        RenderSettings.ambientLight = Color.blue;
        lighting.SetAmbientColor();
        Equal(Color.red, RenderSettings.ambientLight);
        Equal(UnityEngine.Rendering.AmbientMode.Flat, RenderSettings.ambientMode);
    }

    /// <summary>
    /// A 30-pixel drag steps through the five mask frames. The mask shows frame 1 at 0.04 s and
    /// reaches frame 4 at 0.54 s, when it hides and the sticker appears. Further drags then move
    /// the sticker. One second after the drag ends, the mask is back at frame 0 and the sticker is
    /// hidden at its original local position.
    /// </summary>
    [Fact]
    public void DraggingTheMaskPeelsItUntilTheStickerPopsOut() {
        var frames = Enumerable.Range(0, 5).Select(_ => new Sprite()).ToArray();
        var canvas = UI<Canvas>("Canvas");
        var mask = UI<Image>("Mask");
        var sticker = new GameObject("Sticker", typeof(RectTransform));
        mask.transform.SetParent(canvas.transform);
        sticker.transform.SetParent(canvas.transform);
        sticker.transform.localPosition = new Vector3(1, 2, 0);
        sticker.SetActive(false);
        var peel = Add<MaskTest>(mask.gameObject, "_maskSprites", frames, "_maskImage", mask, "_canvas", canvas, "_dragSticker", sticker, "_dragStickerRect", sticker.transform);
        var drag = new PointerEventData(null) { position = new Vector2(30, 0) };
        peel.OnBeginDrag(drag);
        peel.OnDrag(drag);
        Run(0.04f);
        Same(frames[1], mask.sprite);
        True(mask.enabled && !sticker.activeSelf);
        Run(0.5f);
        Same(frames[4], mask.sprite);
        True(!mask.enabled && sticker.activeSelf);
        peel.OnDrag(drag);
        True(sticker.transform.position.x > 1f);

        peel.OnEndDrag(drag);
        Run(1f);
        Same(frames[0], mask.sprite);
        True(mask.enabled && !sticker.activeSelf);
        Equal(new Vector3(1, 2, 0), sticker.transform.localPosition);
    }

    /// <summary>
    /// Four input vertices become 36: eight shifted copies of all four, followed by the original
    /// four, unchanged. The copies carry colour (0, 0, 0, 100) for inputs whose alpha is 200.
    /// Subtracting each copy's source position leaves eight distinct offsets.
    /// </summary>
    [Fact]
    public void NicerOutlineAddsEightShadowCopies() {
        var outline = UI<NicerOutline>("Label");
        var verts = Enumerable.Range(0, 4).Select(i => new UIVertex { position = V(i), color = new Color32(255, 255, 255, 200) }).ToList();
        var original = verts.ToList();
        outline.ModifyVertices(verts);
        Equal(36, verts.Count);
        Equal(original, verts.Skip(32));
        All(verts.Take(32), v => Equal(new Color32(0, 0, 0, 100), v.color));
        Equal(8, verts.Take(32).Select((v, i) => v.position - V(i % 4)).Distinct().Count());
    }
}
