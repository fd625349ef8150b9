using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Runs a level: spawns the selected character's player, hands its two abilities to the ability
/// stickers (a locked sticker disables its ability) and turns clicks into orders: a click on an
/// IClickableObject goes to it, a click on the ground sends the player there, a press on the UI is
/// left to the event system. Paused stops the level's time.
/// </summary>
public class LevelController : MonoBehaviour {
    public static LevelController instance;

    [SerializeField] private PlayerCharacterSettings[] _characterSettings;
    [SerializeField] private Transform _playerSpawnPoint;
    [SerializeField] private AbilityStickerHolder _abilityStickerHolder;
    [SerializeField] private NavTargetSettings _moveTargetSettings;
    [SerializeField] private LayerMask _clickLayerMask = -1;

    private GameObject _player;
    private bool _paused;

    public bool Paused {
        get { return _paused; }
        set {
            _paused = value;
            Time.timeScale = value ? 0f : 1f;
        }
    }

    private void Awake() {
        instance = this;
    }

    private void Start() {
        PlayerCharacterSettings settings = Array.Find(_characterSettings, s => s.character == PlayerSelection.Instance.PlayerOneCharacter);
        _player = (GameObject) Instantiate(settings.playerPrefab, _playerSpawnPoint.position, _playerSpawnPoint.rotation);

        PlayerAbility[] abilities = _player.GetComponents<PlayerAbility>();
        bool[] locked = { settings.abilityOneLocked, settings.abilityTwoLocked };
        for (int i = 0; i < locked.Length; i++) {
            abilities[i].IsDisabled = locked[i];
            _abilityStickerHolder.GetSticker(i).SetAbility(abilities[i]);
        }
    }

    private void Update() {
        if (_paused || !Input.GetMouseButtonDown(0) || EventSystem.current.IsPointerOverGameObject()) {
            return;
        }
        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, _clickLayerMask)) {
            return;
        }
        IClickableObject clickable = hit.collider.GetComponent<IClickableObject>();
        if (clickable != null) {
            clickable.OnClick(_player);
        } else {
            _player.SendMessage("StopPushing", SendMessageOptions.DontRequireReceiver);
            _player.GetComponent<NavMeshMovement>().SetNavMarker(hit.point, _moveTargetSettings);
        }
    }
}
