/*
 * Plays whole levels through the GameController: it boots to the main menu, registers Build as the
 * contents of scenes 3 and 4, and opens the first level. Build lays out a camera, ground, an end
 * screen, a pause menu and the ability sticker UI. It also places a LevelController, an exit
 * trigger, a pushable box and three minis, keeping references in fields so tests can click, pause,
 * move minis and read results. Tests check spawning and orders, group bookkeeping, scoring and
 * saved progress, the end screen's buttons, pausing, and a game-over scene 5 built inline.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest {
    /// <summary>
    /// Levels for scenes 3, 4 and 5; _levels[2] serves as the game-over scene.
    /// </summary>
    LevelData[] _levels = { Level(3), Level(4), Level(5) };
    /// <summary>
    /// Bob's two ability stickers; the constructor unlocks only the first, so only ability one
    /// starts enabled.
    /// </summary>
    StickerData[] _bob = { Sticker("B1", PrilenorCharacter.Bob), Sticker("B2", PrilenorCharacter.Bob) };
    /// <summary>
    /// One icon per ability, compared later with the sticker images.
    /// </summary>
    Sprite[] _icons = { new Sprite(), new Sprite() };
    NavTargetSettings _nav = Asset<NavTargetSettings>("Nav");
    PlayerCharacterSettings[] _chars;
    GameObject _end, _next, _pause;
    Animator[] _stars;
    Text _score;
    AbilityStickerDrag[] _stickers;
    Transform _exit;

    public LevelTests() {
        // Player one plays Bob, so the Bob prefab is spawned even though Kandyman settings are
        // also offered.
        PlayerSelection.Instance.PlayerOneCharacter = PrilenorCharacter.Bob;
        _bob[0].IsUnlocked = true;
    }

    AudioClipCollection Clips(string name) {
        return Asset<AudioClipCollection>(name, "clips", new[] { AudioClip.Create(name, 100, 1, 100, false) });
    }

    /// <summary>
    /// A UI child of parent with a RectTransform, named after the component type.
    /// </summary>
    T Ui<T>(Transform parent) where T : Component {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    GameObject Go(string name, Vector3 at, params System.Type[] types) {
        var go = new GameObject(name, types);
        go.transform.position = at;
        return go;
    }

    /// <summary>
    /// Unlike the enemy tests' helper, this fills the prefab's existing NavMeshMovement from its
    /// own agent and animator and sets no sight mask.
    /// </summary>
    NavMeshMovement Walker(GameObject go) {
        return Set(go.GetComponent<NavMeshMovement>(), "_agent", go.GetComponent<NavMeshAgent>(), "_animator", go.GetComponent<Animator>());
    }

    /// <summary>
    /// A player prefab named after the character and tagged Player. Its two abilities carry icons 0
    /// and 1, its push order uses _nav, and its settings tie the abilities to _bob[0] and _bob[1].
    /// </summary>
    PlayerCharacterSettings Character(PrilenorCharacter c) {
        var p = Host.Prefab(c + "", typeof(NavMeshAgent), typeof(Animator), typeof(NavMeshMovement), typeof(DummyAbility), typeof(DummyAbility), typeof(PlayerPush));
        p.tag = "Player";
        Set(p.GetComponent<PlayerPush>(), "_movement", Walker(p), "_navTargetSettings", _nav);
        var a = p.GetComponents<DummyAbility>();
        for (int i = 0; i < 2; i++) Set(a[i], "_settings", Asset<AbilitySettings>("A", "icon", _icons[i]));
        return Asset<PlayerCharacterSettings>(c + "", "character", c, "playerPrefab", p, "_abilityOneSticker", _bob[0], "_abilityTwoSticker", _bob[1]);
    }

    /// <summary>
    /// Boots, registers Build for scenes 3 and 4, opens _levels[0] (scene 3) and runs 0.04 s so the
    /// level is up.
    /// </summary>
    GameController Play() {
        _chars = new[] { Character(PrilenorCharacter.Kandyman), Character(PrilenorCharacter.Bob) };
        var gc = Boot(_bob, _levels);
        Host.Scene(3, Build);
        Host.Scene(4, Build);
        gc.OpenLevel(_levels[0]);
        Host.Run(0.04f);
        return gc;
    }

    void Build() {
        new GameObject("Managers", typeof(GroupManager), typeof(AudioManager));
        // From (0, 20, -20) tilted 45° down, the view axis meets the ground at the origin, so
        // Host.ScreenPoint can turn ground positions into clicks.
        var cam = Go("Cam", new Vector3(0, 20, -20), typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        // A 100 by 100 ground centred at y = -0.5 with height 1, so its top face is at y = 0.
        Go("Ground", Vector3.down * 0.5f).AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);

        // The end screen starts inactive; tests read its activeSelf to tell that the level has
        // ended.
        _end = new GameObject("End", typeof(RectTransform), typeof(Animator));
        _end.SetActive(false);
        var t = _end.transform;
        _stars = new[] { Ui<Animator>(t), Ui<Animator>(t), Ui<Animator>(t) };
        _next = Ui<Button>(t).gameObject;
        Set(_end.AddComponent<LevelEndScreen>(), "_scoreText", _score = Ui<Text>(t), "_countText", Ui<Text>(t), "_scoreAnimator", Ui<Animator>(t),
            "_starAnimators", _stars, "_messageImage", Ui<Image>(t), "_messageSprites", new Sprite[4], "_animator", _end.GetComponent<Animator>(),
            "_nextButtonObject", _next, "_audioSource", _end.AddComponent<AudioSource>(), "_scoreTickAudioClip", AudioClip.Create("tick", 1, 1, 100, false),
            "fadeCanvasGroup", _end.AddComponent<CanvasGroup>());
        // PlayerScore is given the end screen to show when the level finishes.
        Set(new GameObject("Score").AddComponent<PlayerScore>(), "_levelEndScreen", _end);

        // The pause menu starts inactive; activating it pauses the level, as Pause(true) does.
        _pause = new GameObject("Pause", typeof(PauseMenu));
        _pause.SetActive(false);

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(UnityEngine.EventSystems.EventSystem));
        var holder = Ui<AbilityStickerHolder>(canvas.transform);
        _stickers = new AbilityStickerDrag[2];
        for (int i = 0; i < 2; i++) {
            var s = Ui<AudioSource>(holder.transform);
            var icon = Ui<Image>(s.transform);
            // Each sticker's icon doubles as its background image, and its drag clip plays on its
            // own AudioSource, logged as "AudioSource plays one shot drag".
            _stickers[i] = Set(s.gameObject.AddComponent<AbilityStickerDrag>(), "_canvas", canvas.GetComponent<Canvas>(), "_stickerRect", icon.transform,
                "_abilityIconImage", icon, "_abilityBackgroundImage", icon, "_audio", s, "_beginDragAudioClips", Clips("drag"));
        }
        // Both character settings are offered; the player spawns at x = -2.
        Set(new GameObject("Level").AddComponent<LevelController>(), "_characterSettings", _chars, "_playerSpawnPoint", Go("Spawn", Vector3.left * 2).transform,
            "_abilityStickerHolder", holder, "_moveTargetSettings", _nav);

        // Exit trigger 10 units ahead. Teleport and mini-exit sounds share the "exit" clip, so one
        // rescue logs it twice.
        _exit = Go("Exit", Vector3.forward * 10, typeof(BoxCollider)).transform;
        _exit.GetComponent<BoxCollider>().isTrigger = true;
        var sound = Clips("exit");
        Set(_exit.gameObject.AddComponent<LevelExit>(), "_exitFXPrefab", Host.Prefab("ExitFX"), "_teleportAudioClips", sound, "_miniExitingAudioClips", sound);

        // Pushable box at x = 4 with one push point anchored on its left side.
        var box = Go("Box", new Vector3(4, 0.5f, 0), typeof(BoxCollider), typeof(AudioSource), typeof(PushableObject));
        Set(box.GetComponent<PushableObject>(), "_pushPoints", new[] { new PushableObject.PushPoint { enabled = true, anchorPosition = Vector3.left } },
            "_audioSource", box.GetComponent<AudioSource>(), "_audioClips", Clips("push"));

        // Three minis at x = -4, -2 and 0, z = -6, each a GroupObject tagged Mini.
        for (int i = 0; i < 3; i++) Go("Mini", new Vector3(i * 2 - 4, 0.5f, -6), typeof(BoxCollider), typeof(GroupObject)).tag = "Mini";
    }

    GameObject[] Minis() { return GameObject.FindGameObjectsWithTag("Mini"); }

    /// <summary>
    /// Unity destroys objects at the end of the frame, so one frame runs before the effects are
    /// checked.
    /// </summary>
    void Lose(params GameObject[] minis) {
        foreach (var m in minis) Object.Destroy(m);
        Host.Frame();
    }

    /// <summary>
    /// Points at the screen position of a world point, optionally over a UI object, then gives the
    /// order 2 s to play out.
    /// </summary>
    void Click(Vector3 world, GameObject ui = null) {
        Host.Point(Host.ScreenPoint(world), 0, ui);
        Host.Run(2);
    }

    /// <summary>
    /// Counts log lines that match exactly.
    /// </summary>
    int Count(string line) { return Host.Log.Count(l => l == line); }

    LevelEndScreen End() { return _end.GetComponent<LevelEndScreen>(); }

    /// <summary>
    /// Activating the pause object pauses the level; tests deactivate it first to trigger a pause
    /// again.
    /// </summary>
    PauseMenu Pause(bool show) {
        _pause.SetActive(show);
        return _pause.GetComponent<PauseMenu>();
    }

    [Fact]
    public void LevelStartsAndClicksGiveOrders() {
        Play();
        var player = GameObject.FindGameObjectsWithTag("Player").Single();
        Assert.Equal("Bob(Clone)", player.name);
        Assert.Equal(Vector3.left * 2, player.transform.position);
        // Ability one is enabled because _bob[0] is unlocked; ability two is disabled.
        Assert.Equal(new[] { false, true }, player.GetComponents<PlayerAbility>().Select(a => a.IsDisabled));
        Assert.Equal(_icons, _stickers.Select(s => s.GetComponentInChildren<Image>().sprite));

        // A click over the sticker UI gives no move order, so the player stays at the spawn point.
        Click(new Vector3(-4, 0, 4), _stickers[0].gameObject);
        Assert.Equal(Vector3.left * 2, player.transform.position);
        // Clicking the box orders a push, and the box plays its push clip.
        Click(new Vector3(4, 0.5f, 0));
        Assert.Contains("Box plays push", Host.Log);
        // Clicking open ground moves the player to within 1 unit of that point.
        Click(new Vector3(-4, 0, 4));
        Assert.InRange(Vector3.Distance(player.transform.position, new Vector3(-4, 0, 4)), 0f, 1f);
    }

    [Fact]
    public void GroupsTrackTheirMembers() {
        Play();
        var gm = GroupManager.instance;
        var seen = "";
        // Each group update is recorded as group:count.
        gm.GroupUpdated += (g, list) => seen += g + ":" + list.Length + " ";
        var minis = gm.GetGroup(GroupType.Mini);
        // Members are parented under an object named after their group.
        Assert.All(minis, m => Assert.Equal("Mini", m.parent.name));
        Host.Run(0.1f);
        Assert.Equal("Mini:3 ", seen);

        // Switching one mini to Player reports Mini:2 and Player:1; destroying another then
        // reports Mini:1.
        minis[0].GetComponent<GroupObject>().SetGroup(GroupType.Player);
        Assert.Equal("Player", minis[0].parent.name);
        Lose(minis[1].gameObject);
        Assert.Equal("Mini:3 Mini:2 Player:1 Mini:1 ", seen);

        // A member placed under an outside parent keeps that parent when its group changes back.
        var holder = new GameObject("Holder").transform;
        minis[0].parent = holder;
        minis[0].GetComponent<GroupObject>().SetGroup(GroupType.Mini);
        Assert.Same(holder, minis[0].parent);
    }

    [Fact]
    public void ScoreEndsTheLevelWhenNoMiniIsLeft() {
        Play();
        // Stores a best of 2 stars before play.
        _levels[0].StarScore = 2;
        float start = Time.time;
        var minis = Minis();
        // Moving a mini into the exit trigger rescues it.
        minis[0].transform.position = _exit.position;
        Host.Frame();
        Assert.Equal(1, PlayerScore.instance.RescuedAmount);
        Assert.Equal("ExitFX(Clone)", GroupManager.instance.ParticleGroup.GetChild(0).name);
        Assert.Equal(2, Count("PooledAudioSource plays exit"));
        // While minis remain, losing one does not end the level; losing the last one does.
        Lose(minis[1]);
        Assert.False(_end.activeSelf);
        Lose(minis[2]);
        Assert.True(_end.activeSelf);
        // This run earns 1 star, but the level keeps the better stored 2 and records the elapsed
        // time as its completion time.
        Assert.Equal(1, PlayerScore.instance.GetStarScore());
        Assert.Equal(2, _levels[0].StarScore);
        Assert.Equal(Time.time - start, _levels[0].CompletionTime, 3);
        // After the value in memory is cleared, booting again reloads the saved 2 from progress.
        _levels[0].StarScore = 0;
        Boot(_bob, _levels);
        Assert.Equal(2, _levels[0].StarScore);
    }

    [Fact]
    public void EndScreenShowsTheResultAndLeadsOn() {
        Play();
        // All three minis are rescued at once.
        foreach (var m in Minis()) m.transform.position = _exit.position;
        Host.Frame();
        Assert.True(_next.activeSelf);
        Host.Run(2.5f);
        // The score counts up to "03" with four tick sounds and lights all three stars.
        Assert.Equal("03", _score.text);
        Assert.Equal(4, Count("End plays one shot tick"));
        Assert.All(_stars, s => Assert.True(s.GetBool("StarIn")));
        Assert.True(_end.GetComponent<Animator>().GetBool("Transition"));

        // NextLevel opens scene 4. Losing every mini there fails the level, so the next button is
        // hidden and no star lights.
        End().NextLevel();
        Host.Run(0.04f);
        Lose(Minis());
        Host.Run(2.5f);
        Assert.False(_next.activeSelf);
        Assert.All(_stars, s => Assert.False(s.GetBool("StarIn")));

        // RestartLevel reloads scene 4, its second load.
        End().RestartLevel();
        Host.Run(0.04f);
        Assert.Equal(2, Count("Loaded scene 4"));
        // NextLevel from there returns to the main menu in scene 1.
        End().NextLevel();
        Host.Frame();
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void PauseStopsTheLevel() {
        Play();
        // An empty pointer event, enough to call OnBeginDrag directly.
        var drag = new UnityEngine.EventSystems.PointerEventData(null);
        var menu = Pause(true);
        // Pausing stops time and audio, and starting a sticker drag plays no sound.
        Assert.True(LevelController.instance.Paused && AudioListener.pause && Time.timeScale == 0f);
        _stickers[0].OnBeginDrag(drag);
        Assert.Equal(0, Count("AudioSource plays one shot drag"));

        // Continue undoes all three, and a drag plays its sound again.
        menu.ButtonContinue();
        Assert.False(LevelController.instance.Paused || AudioListener.pause || Time.timeScale == 0f);
        _stickers[0].OnBeginDrag(drag);
        Assert.Equal(1, Count("AudioSource plays one shot drag"));

        // Deactivating first lets the next activation pause again. Restart restores the time scale
        // and reloads scene 3.
        Pause(false);
        Pause(true).ButtonRestart();
        Assert.Equal(1f, Time.timeScale);
        Host.Run(0.04f);
        Assert.Equal(2, Count("Loaded scene 3"));
        // Menu unpauses at once and loads scene 1 on the next frame.
        Pause(true).ButtonMenu();
        Assert.False(LevelController.instance.Paused || AudioListener.pause);
        Host.Frame();
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void GameOverSceneCelebrates() {
        var gc = Boot(_bob, _levels);
        // The dancing mini prefab that the game-over controller spawns.
        var mini = Host.Prefab("Mini", typeof(NavMeshAgent), typeof(Animator), typeof(NavMeshMovement), typeof(MiniManiaDance));
        Set(mini.GetComponent<MiniManiaDance>(), "_movement", Walker(mini), "_animator", mini.GetComponent<Animator>());
        var dance = Host.Prefab("Dance");
        GameObject[] texts = null;
        Animator player = null;
        // Scene 5 is built inline: the player is the only spawn point and carries an Animator on a
        // child.
        Host.Scene(5, () => {
            texts = new[] { new GameObject("Congrats"), new GameObject("GameOver") };
            var p = new GameObject("Player");
            p.tag = "Player";
            player = Ui<Animator>(p.transform);
            Set(new GameObject("Level").AddComponent<GameOverLevelController>(), "_navTargetSettings", _nav, "dancePrefab", dance,
                "miniPrefab", mini, "_spawnPoints", new[] { p.transform }, "_congratsText", texts[0], "_gameoverText", texts[1]);
        });
        gc.OpenLevel(_levels[2]);
        Host.Run(0.3f);
        // After 0.3 s both texts have grown past 1.3 times their size, and the player's animator
        // has Dance, Haka and TumbleJog set.
        Assert.True(texts.All(t => t.transform.localScale.x > 1.3f));
        Assert.True(player.GetBool("Dance") && player.GetBool("Haka") && player.GetBool("TumbleJog"));

        // Within 5 s at least three minis dance within 1 unit of the origin, where the spawn point
        // is.
        Host.Run(5);
        var dancers = Object.FindObjectsOfType<MiniManiaDance>().Select(m => m.GetComponent<Animator>()).Where(a => a.GetBool("Dance")).ToList();
        Assert.True(dancers.Count >= 3);
        Assert.All(dancers, a => Assert.True(a.GetInteger("DanceType") is 1 or 2 && a.transform.position.magnitude <= 1f));

        // The game-over button opens the main menu on the next frame.
        new GameObject("Button").AddComponent<GameOverButton>().OpenMainMenu();
        Host.Frame();
        Assert.Equal(1, Application.loadedLevel);
    }
}
