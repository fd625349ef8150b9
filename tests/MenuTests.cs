/*
 * Tests for the main menu and scanner scenes. The constructor registers a scene-1 builder with
 * Host that assembles the menu: an animator with screen states, character buttons, a level list
 * and a sticker album, with private fields wired through Set. Each test calls Boot to create a
 * GameController with a fixed sticker set and one level per star score. It then drives the menu by
 * calls, clicks, frames and markers, and asserts on animator states, the loaded scene, unlock
 * flags and saved stars. The _menu, _animator and _unlocker fields are reassigned whenever scene 1
 * is rebuilt, so after a reload they point at the new objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PrilenorCharacter;

public class MenuTests : GameTest {
    private MainMenuController _menu;
    private Animator _animator;
    private int _entered;
    private DebugStickerUnlocker _unlocker;
    private readonly Sprite _locked = new Sprite();

    /// <summary>
    /// Stickers are created in the order Kandyman, Bob, Bob's Ability1 and Agnes, and the tests
    /// index them as 0 to 3. Each star argument becomes one level built with Level(3 + i). For
    /// example, Boot(3, 1) gives Level(3) with StarScore 3 and Level(4) with StarScore 1.
    /// </summary>
    private static GameController Boot(params int[] stars) => Boot(new[] { Sticker("K", Kandyman), Sticker("B", Bob),
        Sticker("B1", Bob, StickerSheetSlot.Ability1), Sticker("A", Agnes) }, stars.Select((s, i) => { var l = Level(3 + i); l.StarScore = s; return l; }).ToArray());

    /// <summary>
    /// Flags come back in database order, so index i matches the i-th sticker built by Boot.
    /// </summary>
    private static bool[] Unlocked(GameController gc) => gc.StickerDatabase.AllStickers.Select(s => s.IsUnlocked).ToArray();

    /// <summary>
    /// Each entry pairs a level's StarScore with its CompletionTime, in LevelDatabase order.
    /// </summary>
    private static (int, float)[] Stars(GameController gc) => gc.LevelDatabase.AllLevels.Select(l => (l.StarScore, l.CompletionTime)).ToArray();

    private static RectTransform UI(string name, Transform parent = null) {
        var t = (RectTransform) new GameObject(name, typeof(RectTransform)).transform;
        // Passing false for worldPositionStays keeps the default local transform under the new
        // parent, and a null parent leaves the object at the scene root.
        t.SetParent(parent, false);
        return t;
    }

    private static T Add<T>(string name, Transform parent = null) where T : Component => UI(name, parent).gameObject.AddComponent<T>();

    /// <summary>
    /// The click passes null event data, and the frame that follows lets the button's handlers,
    /// such as scene loads, take effect before the test asserts.
    /// </summary>
    private static void Click(Component c) {
        c.GetComponent<Button>().OnPointerClick(null);
        Host.Frame();
    }

    /// <summary>
    /// The marker is present for exactly one frame and is then cleared, so a later frame cannot see
    /// it again.
    /// </summary>
    private static void See(int marker) {
        Host.Markers.Add(marker);
        Host.Frame();
        Host.Markers.Clear();
    }

    // Each test also fails if an exception was logged.

    // Scene 1, the menu; the loading screen state reports no entry, else the menu would come back on it.
    public MenuTests() {
        // The button prefab's three star Images are its only Image components, which lets a test
        // count shown stars by counting active Images.
        var button = Host.Prefab("Button", typeof(RectTransform), typeof(Button), typeof(LevelSelectItem)).transform;
        Set(button.GetComponent<LevelSelectItem>(), "_button", button.GetComponent<Button>(), "_levelNumText", Add<Text>("Num", button),
            "_lockedIcon", UI("Lock", button).gameObject, "_starSlots", new[] { Add<Image>("Star", button), Add<Image>("Star", button), Add<Image>("Star", button) });
        var item = Host.Prefab("Item", typeof(StickerAlbumItem)).transform;
        Set(item.GetComponent<StickerAlbumItem>(), "_stickerImage", Add<Image>("Image", item), "_nameText", Add<Text>("Name", item));
        Host.Scene(1, () => {
            var menu = UI("Menu");
            _animator = menu.gameObject.AddComponent<Animator>();
            // The four menu screens get a MainMenuScreenState, and these states report entries
            // through EnteredState.
            foreach (var s in "TitleScreen CharacterSelect LevelSelect StickerAlbum".Split()) {
                Host.State(_animator, s, ScriptableObject.CreateInstance<MainMenuScreenState>());
            }
            Host.State(_animator, "LoadingScreen");
            _menu = Set(menu.gameObject.AddComponent<MainMenuController>(), "_animator", _animator);
            // _entered keeps the hash of the most recently entered state, and the test compares it
            // with Animator.StringToHash of the full "Base Layer." path.
            _menu.EnteredState += s => _entered = s;
            _unlocker = menu.gameObject.AddComponent<DebugStickerUnlocker>();
            var stickers = GameController.Instance.StickerDatabase;
            // Buttons are made for stickers 0, 1 and 3, so Bob's Ability1 sticker at index 2 gets
            // no character button. The three buttons are Kandyman, Bob and Agnes in that order.
            foreach (var i in new[] { 0, 1, 3 }) {
                var t = UI("Character", menu);
                Set(t.gameObject.AddComponent<CharacterSelectButton>(), "_nameImage", Add<Image>("Name", t), "_lockedGameObject", UI("Locked", t).gameObject,
                    "_selectButton", t.gameObject.AddComponent<Button>(), "_selectedGameObject", UI("Selected", t).gameObject, "_sticker", stickers.AllStickers[i]);
            }
            var levels = Add<ScrollRect>("Levels", menu);
            levels.content = UI("Content", levels.transform);
            Set(levels.gameObject.AddComponent<LevelSelectScreen>(), "_mainMenuController", _menu, "_levelSelectButtonPrefab", button.GetComponent<LevelSelectItem>(),
                "_levelButtonRoot", levels.content, "_scrollRect", levels, "_totalStarsText", Add<Text>("Total", levels.transform));
            var album = Add<ScrollRect>("Album", menu);
            album.content = UI("Sheets", album.transform);
            foreach (var g in new[] { Kandyman, Bob }) {
                // Each sheet is named after its group, "Kandyman" or "Bob", and the album test
                // finds its slots by those paths.
                var sheet = UI(g + "", album.content);
                Set(sheet.gameObject.AddComponent<StickerAlbumSheet>(), "_characterGroup", g, "_characterSlot", UI("Character", sheet), "_ability1Slot", UI("Ability1", sheet));
            }
            Set(album.gameObject.AddComponent<StickerAlbumScreen>(), "_stickerDatabase", stickers, "_newPrefab", Host.Prefab("New"),
                "_stickerPrefab", item.GetComponent<StickerAlbumItem>(), "_scrollRect", album, "_lockedSprite", _locked);
        });
    }

    /// <summary>
    /// Each Show call is followed by 0.04 s of running before the entered state is checked.
    /// OpenMainMenu rebuilds scene 1, so the old animator ends in LoadingScreen while the newly
    /// built one shows LevelSelect.
    /// </summary>
    [Fact]
    public void MainMenuShowsScreens() {
        Boot(0, 0);
        foreach (var (show, state) in new (Action, string)[] { (_menu.ShowCharacterSelect, "CharacterSelect"),
                (_menu.ShowStickerAlbum, "StickerAlbum"), (_menu.ShowTitle, "TitleScreen"), (_menu.ShowLevelSelect, "LevelSelect") }) {
            show();
            Host.Run(0.04f);
            Assert.Equal(Animator.StringToHash("Base Layer." + state), _entered);
        }
        var old = _animator;
        GameController.Instance.OpenMainMenu();
        Host.Run(0.04f);
        Assert.True(old.GetCurrentAnimatorStateInfo(0).IsName("LoadingScreen"));
        Assert.True(_animator.GetCurrentAnimatorStateInfo(0).IsName("LevelSelect"));
        _menu.ShowScanMenu();
        Host.Frame();
        Assert.Equal(2, Application.loadedLevel);
    }

    /// <summary>
    /// Boot(3, 1, 0, 0, 0) gives a list with four items. The total reads "4/12" because 3+1+0+0 = 4
    /// stars out of 4 items × 3. Clicking the fourth item leaves scene 1 loaded, while clicking the
    /// second loads scene 4, the number given to Level(3 + 1), and makes AllLevels[1] the current
    /// level.
    /// </summary>
    [Fact]
    public void LevelSelectShowsAndOpensLevels() {
        var gc = Boot(3, 1, 0, 0, 0);
        Host.Frame();
        var items = _menu.transform.Find("Levels/Content").Cast<Transform>().ToArray();
        Assert.Equal(new[] { "Level01", "Level02", "Level03", "Level04" }, items.Select(t => t.name));
        Assert.Equal(new[] { 3, 1, 0, 0 }, items.Select(t => t.GetComponentsInChildren<Image>().Length));
        Assert.Equal("4/12", _menu.transform.Find("Levels/Total").GetComponent<Text>().text);
        Click(items[3]);
        Assert.Equal(1, Application.loadedLevel);
        Click(items[1]);
        Assert.Equal(4, Application.loadedLevel);
        Assert.Same(gc.LevelDatabase.AllLevels[1], gc.CurrentLevelData);
    }

    /// <summary>
    /// Only Agnes's sticker is unlocked by this test. Clicking Bob's button leaves Kandyman as
    /// player one, and clicking Agnes's selects her and moves the Selected marker to the third
    /// button.
    /// </summary>
    [Fact]
    public void CharacterSelectChoosesUnlockedOnes() {
        PlayerSelection.Instance.PlayerOneCharacter = Kandyman;
        Boot(0).StickerDatabase.AllStickers[3].IsUnlocked = true;
        Host.Frame();
        var buttons = _menu.GetComponentsInChildren<CharacterSelectButton>();
        Func<bool[]> selected = () => buttons.Select(b => b.transform.Find("Selected").gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, false }, selected());
        Click(buttons[1]);
        Assert.Equal(Kandyman, PlayerSelection.Instance.PlayerOneCharacter);
        Click(buttons[2]);
        Assert.Equal(Agnes, PlayerSelection.Instance.PlayerOneCharacter);
        Assert.Equal(new[] { false, false, true }, selected());
    }

    /// <summary>
    /// Unlocking sticker 2 makes Bob/Ability1 show its real sprite and carry the only "New" marker.
    /// Bob's locked character slot shows _locked. Reopening the main menu clears the marker.
    /// </summary>
    [Fact]
    public void StickerAlbumPlacesAndMarksStickers() {
        var gc = Boot(0, 0);
        var all = gc.StickerDatabase.AllStickers;
        all[2].IsUnlocked = true;
        Host.Run(0.1f);
        var placed = "Kandyman/Character Bob/Character Bob/Ability1".Split().Select(s => _menu.transform.Find("Album/Sheets/" + s).GetChild(0)).ToArray();
        Assert.Equal(new[] { all[0].StickerSprite, _locked, all[2].StickerSprite }, placed.Select(t => t.GetComponentInChildren<Image>().sprite));
        Func<Transform[]> marked = () => _menu.GetComponentsInChildren<Transform>().Where(t => t.name == "New(Clone)").Select(t => t.parent).ToArray();
        Assert.Equal(new[] { placed[2] }, marked());
        // The album is expected to have scrolled fully right at this point.
        Assert.Equal(1f, _menu.transform.Find("Album").GetComponent<ScrollRect>().horizontalNormalizedPosition);
        gc.OpenMainMenu();
        Host.Run(0.1f);
        Assert.Empty(marked());
    }

    [Fact]
    public void ScannerUnlocksConfirmsAndGoesBack() {
        // The Moment prefab is built for the scanner scene's unlock effect, with one pop clip.
        var m = Host.Prefab("Moment", typeof(StickerUnlockMoment), typeof(SpriteRenderer), typeof(AudioSource), typeof(Animator)).transform;
        Set(m.GetComponent<StickerUnlockMoment>(), "_stickerSprite", m.GetComponent<SpriteRenderer>(), "_audio", m.GetComponent<AudioSource>(),
            "_popAudioClips", Asset<AudioClipCollection>("Pop", "clips", new[] { AudioClip.Create("pop", 100, 1, 100, false) }),
            "_animator", m.GetComponent<Animator>(), "_popParticleSystem", Add<ParticleSystem>("A", m), "_glowParticleSystem", Add<ParticleSystem>("B", m));
        var shown = default(Image);
        var scanner = default(ScanScreenController);
        // _alreadyScanned is the confirmation image's own GameObject, so shown.isActiveAndEnabled
        // tells whether the already-scanned confirmation is showing.
        Host.Scene(2, () => scanner = Set(new GameObject("Scanner").AddComponent<ScanScreenController>(), "_stickerDatabase", GameController.Instance.StickerDatabase,
            "_confirmationImage", shown = Add<Image>("Confirm"), "_alreadyScanned", shown.gameObject, "_stickerUnlockMomemtPrefab", m.gameObject, "_stickerSpawnPoint", UI("Spawn")));
        var gc = Boot(0, 0, 0);
        gc.OpenScanMenu();
        Host.Run(0.04f);
        // Marker 2 unlocks sticker 1 (Bob) without showing the confirmation. After 6 s, marker 1,
        // for the sticker already unlocked, shows the confirmation with sticker 0's sprite. Across
        // both markers the log holds exactly one pop.
        See(2);
        Assert.Equal(new[] { true, true, false, false }, Unlocked(gc));
        Assert.False(shown.isActiveAndEnabled);
        Host.Run(6f);
        See(1);
        Assert.True(shown.isActiveAndEnabled);
        Assert.Same(gc.StickerDatabase.AllStickers[0].StickerSprite, shown.sprite);
        Assert.Single(Host.Log, "Moment(Clone) plays pop");

        See(5); // the only test with this marker: its flag holds for the run
        Assert.DoesNotContain(false, Unlocked(gc));
        // Marker 5 also sets every level to 3 stars, with completion times 0, 3 and 7.
        Assert.Equal(new[] { (3, 0f), (3, 3f), (3, 7f) }, Stars(gc));
        scanner.BackToMenu();
        Host.Frame();
        Assert.Equal(1, Application.loadedLevel);
        // A fresh Boot still reports Bob's sticker as unlocked after the scanner run.
        Assert.True(Unlocked(Boot(0))[1]);
    }

    /// <summary>
    /// Unlock(true) is saved before Unlock(false) runs. The live controller then shows only sticker
    /// 0 and no stars, but the restart through scene 9 reloads the saved full unlock and stars with
    /// no NewSticker.
    /// </summary>
    [Fact]
    public void DebugUnlocksAreSavedAndLoadedAfterARestart() {
        var gc = Boot(0, 1, 0);
        Host.Frame();
        _unlocker.Unlock(true);
        gc.SaveGame();
        Host.Run(0.04f);
        _unlocker.Unlock(false);
        Assert.Equal(new[] { true, false, false, false }, Unlocked(gc));
        // new (int, float)[3] is three (0, 0f) pairs, meaning no stars and no times.
        Assert.Equal(new (int, float)[3], Stars(gc));

        Host.Scene(9, () => new GameObject("Restart").AddComponent<GameRestart>());
        Application.LoadLevel(9);
        Host.Run(0.08f);
        // The restart destroys the old controller, so the Unity null check on gc passes, and a new
        // instance exists.
        Assert.True(gc == null && GameController.Instance != null);
        Assert.Equal(1, Application.loadedLevel);
        gc = GameController.Instance;
        Assert.DoesNotContain(false, Unlocked(gc));
        Assert.Equal(new[] { (3, 0f), (3, 3f), (3, 7f) }, Stars(gc));
        Assert.Null(gc.StickerDatabase.NewSticker);

        // The single save file is truncated to zero bytes. The next Boot falls back to unlocking
        // only sticker 0, and two "Progress loaded: nothing" lines are expected in the log by
        // then.
        File.WriteAllBytes(Directory.GetFiles(Application.persistentDataPath).Single(), new byte[0]);
        Assert.Equal(new[] { true, false, false, false }, Unlocked(Boot(0)));
        Assert.Equal(2, Host.Log.Count(l => l.StartsWith("Progress loaded: nothing")));
    }
}
