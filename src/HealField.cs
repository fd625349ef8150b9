/*
 * A healing area that scrolls its texture each frame and heals every member of the Mini group
 * within range at _healSpeed per second. It keeps the group list current by subscribing to
 * GroupManager's GroupUpdated event, and it unsubscribes when destroyed. A heal effect is spawned
 * and parented to each mini once as it enters. Effects are tracked by transform and removed when
 * the mini leaves or when the field is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealField : MonoBehaviour {

    [SerializeField]
    private Renderer _renderer;
    [SerializeField]
    private float _speed;
    [SerializeField]
    private float _range;
    [SerializeField]
    private GameObject _healFX;

    /// <summary>
    /// Replaced as a whole by OnGroupUpdated. Start needs GroupManager.instance to exist already.
    /// </summary>
    private Transform[] _allMinis;

    [SerializeField]
    private float _healSpeed = 2f;

    private Vector2 _texOffset = Vector2.zero;
    /// <summary>
    /// Holds at most one effect per mini. The key check stops a new effect from spawning on every
    /// frame.
    /// </summary>
    private Dictionary<Transform, GameObject> _healFieldFXs = new Dictionary<Transform, GameObject>();

    void OnDrawGizmos() {
        Gizmos.DrawWireSphere(gameObject.transform.position, _range);
    }

    // Use this for initialization
    void Start() {
        _allMinis = GroupManager.instance.GetGroup(GroupType.Mini);
        GroupManager.instance.GroupUpdated += OnGroupUpdated;
    }

    void OnGroupUpdated(GroupType group, Transform[] groupList) {
        if (group == GroupType.Mini)
            _allMinis = groupList;
    }

    // Update is called once per frame
    void Update() {
        // The offset grows without limit. _speed is in texture units per second.
        _texOffset.y += Time.deltaTime * _speed;
        _renderer.material.SetTextureOffset("_MainTex", _texOffset);

        HealMinis();
    }

    private void HealMinis() {
        for (int i = 0; i < _allMinis.Length; i++) {
            // Compares squared distances, which avoids a square root. Example: a range of 3 means
            // within 9 squared units.
            if ((gameObject.transform.position - _allMinis[i].position).sqrMagnitude < _range * _range) {
                TryAddHealFx(_allMinis[i].gameObject);
                // Each mini must carry a DrainableObject. Example: 2 per second at 60 fps adds
                // about 0.033 health per frame, clamped to the maximum.
                _allMinis[i].GetComponent<DrainableObject>().Heal(_healSpeed * Time.deltaTime);
            }
            else {
                TryRemoveHealFx(_allMinis[i].gameObject);
            }
        }
    }

    private void TryAddHealFx(GameObject obj) {
        if (!_healFieldFXs.ContainsKey(obj.transform)) {
            GameObject healFX = Instantiate(_healFX, obj.transform.position + Vector3.up, _healFX.transform.rotation) as GameObject;
            // Parenting makes the effect follow the mini.
            healFX.transform.parent = obj.transform;
            _healFieldFXs.Add(obj.transform, healFX);
        }
    }

    private void TryRemoveHealFx(GameObject obj) {
        if (_healFieldFXs.ContainsKey(obj.transform)) {
            GameObject healFX = _healFieldFXs[obj.transform];
            // The effect may already be gone, destroyed together with its parent mini, so it is
            // checked for null.
            if (healFX != null){
                healFX.transform.parent = null;
                Destroy(healFX);
            }
            _healFieldFXs.Remove(obj.transform);
        }
    }

    void OnDestroy() {
        foreach (var kvp in _healFieldFXs) {
            if (kvp.Value != null)
                Destroy(kvp.Value);
        }
        _healFieldFXs = new Dictionary<Transform, GameObject>();
        // Unsubscribing stops GroupManager from calling into a destroyed field.
        GroupManager.instance.GroupUpdated -= OnGroupUpdated;
    }
}
