using UnityEngine;

/// <summary>
/// Keeps an enemy away from the players: within range it is pushed straight away from them.
/// Setting IgnoreAvoidTime lets it come close for that many seconds.
/// </summary>
public class NavMeshAvoidance : MonoBehaviour {
    [SerializeField] private float _range = 5f;
    [SerializeField] private float _speed = 3f;

    private float _ignoreUntil;

    public float IgnoreAvoidTime {
        set { _ignoreUntil = Time.time + value; }
    }

    private void Update() {
        if (_ignoreUntil > Time.time) {
            return;
        }
        foreach (Transform player in GroupManager.instance.GetGroup(GroupType.Player)) {
            Vector3 away = (transform.position - player.position).ReplaceY(0f);
            if (away.magnitude < _range) {
                transform.position += away.normalized * _speed * Time.deltaTime;
            }
        }
    }
}
