using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's start, in scene 0: it loads the saved progress, survives scene loads and opens the
/// main menu; a later one (scene 0 loaded again) replaces it. It opens the menus and the levels,
/// raising LoadingScene before each load, and saves the progress of both databases.
/// </summary>
public class GameController : MonoBehaviour {
    private const int SaveVersion = 1;

    public static event Action LoadingScene;

    private static GameController _instance;

    [SerializeField] private StickerDatabase _stickerDatabase;
    [SerializeField] private LevelDatabase _levelDatabase;
    [SerializeField] private int _mainMenuScene = 1;
    [SerializeField] private int _scanScene = 2;

    private LevelData _currentLevelData;

    public static GameController Instance {
        get { return _instance; }
    }

    public StickerDatabase StickerDatabase {
        get { return _stickerDatabase; }
    }

    public LevelDatabase LevelDatabase {
        get { return _levelDatabase; }
    }

    public LevelData CurrentLevelData {
        get { return _currentLevelData; }
    }

    private string SavePath {
        get { return Path.Combine(Application.persistentDataPath, "progress.sav"); }
    }

    private void Awake() {
        if (_instance != null) {
            Destroy(_instance.gameObject);
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        LoadGame();
    }

    private void Start() {
        OpenMainMenu();
    }

    public void OpenMainMenu() {
        LoadScene(_mainMenuScene);
    }

    public void OpenScanMenu() {
        LoadScene(_scanScene);
    }

    public void OpenLevel(LevelData level) {
        _currentLevelData = level;
        LoadScene(level.SceneIndex);
    }

    /// <summary>
    /// Opens the level after the given one when it can be played, else the main menu.
    /// </summary>
    public void TryOpenNextLevel(LevelData level) {
        LevelData[] levels = _levelDatabase.AllLevels;
        int next = Array.IndexOf(levels, level) + 1;
        if (next > 0 && next < levels.Length && levels[next].IsPlayable) {
            OpenLevel(levels[next]);
        } else {
            OpenMainMenu();
        }
    }

    public void SaveGame() {
        using (BinaryWriter writer = new BinaryWriter(File.Create(SavePath))) {
            writer.Write(SaveVersion);
            _stickerDatabase.Save(writer, SaveVersion);
            _levelDatabase.Save(writer, SaveVersion);
        }
    }

    private void LoadGame() {
        if (!File.Exists(SavePath) || new FileInfo(SavePath).Length == 0) {
            Debug.Log("Progress loaded: nothing saved yet, a new game");
            return;
        }
        using (BinaryReader reader = new BinaryReader(File.OpenRead(SavePath))) {
            int version = reader.ReadInt32();
            _stickerDatabase.Load(reader, version);
            _levelDatabase.Load(reader, version);
        }
        Debug.Log("Progress loaded");
    }

    private void LoadScene(int index) {
        if (LoadingScene != null) {
            LoadingScene();
        }
        Application.LoadLevel(index);
    }
}
