using System;
using UnityEngine;

/// <summary>
/// One level: its scene and its best result. The first level can always be played, a later one
/// once the level before it has a star.
/// </summary>
[CreateAssetMenu]
public class LevelData : ScriptableObject {
    [SerializeField] private int _sceneIndex;

    private int _starScore;
    private float _completionTime;

    public int SceneIndex {
        get { return _sceneIndex; }
    }

    public int StarScore {
        get { return _starScore; }
        set { _starScore = value; }
    }

    public float CompletionTime {
        get { return _completionTime; }
        set { _completionTime = value; }
    }

    public bool IsPlayable {
        get {
            LevelData[] levels = GameController.Instance.LevelDatabase.AllLevels;
            int index = Array.IndexOf(levels, this);
            return index <= 0 || levels[index - 1].StarScore > 0;
        }
    }
}
