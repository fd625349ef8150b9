using UnityEngine;

/// <summary>
/// Counts the level's minis: those at the start, those rescued and those still in play. When none
/// is left, the result is kept on the current level (best stars win), progress is saved and the
/// level end screen shows.
/// </summary>
public class PlayerScore : MonoBehaviour {
    public static PlayerScore instance;

    [SerializeField] private GameObject _levelEndScreen;

    private int _startAmount;
    private int _rescuedAmount;
    private int _remaining;
    private float _startTime;

    public int StartAmount {
        get { return _startAmount; }
    }

    public int RescuedAmount {
        get { return _rescuedAmount; }
    }

    private void Awake() {
        instance = this;
    }

    private void Start() {
        _startAmount = _remaining = GameObject.FindGameObjectsWithTag("Mini").Length;
        _startTime = Time.time;
    }

    public void RescuedMini() {
        _rescuedAmount++;
    }

    public void RemoveMini() {
        _remaining--;
        if (_remaining == 0) {
            EndLevel();
        }
    }

    /// <summary>
    /// A star for each full third rescued: 0 of 9 gives none, 3 of 9 one, 9 of 9 three.
    /// </summary>
    public int GetStarScore() {
        return Mathf.FloorToInt(3f * _rescuedAmount / _startAmount);
    }

    private void EndLevel() {
        LevelData level = GameController.Instance.CurrentLevelData;
        level.StarScore = Mathf.Max(level.StarScore, GetStarScore());
        level.CompletionTime = Time.time - _startTime;
        GameController.Instance.SaveGame();
        _levelEndScreen.SetActive(true);
    }
}
