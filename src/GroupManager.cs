/*
 * Keeps one list of Transforms and one scene container object per GroupType, under a root "Groups"
 * object that Awake finds or creates along with four fixed child containers. UpdateGroup is the
 * only place the lists change. It creates a type's list and container on first use, ignores
 * duplicate adds and removals of absent entries, and raises GroupUpdated with a fresh array only
 * when a list really changed. InitialUpdate repeats that broadcast for every known type shortly
 * after Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single scene registry that keeps the named group containers grouped objects are parented under
/// and reports membership changes to listeners.
/// </summary>
public class GroupManager : MonoBehaviour {
    public static GroupManager instance;

    public delegate void GroupUpdateHandler(GroupType group, Transform[] groupList);

    public event GroupUpdateHandler GroupUpdated;

    [SerializeField] private Transform _groupContainer;

    private Transform _particleGroup;
    public Transform ParticleGroup {
        get { return _particleGroup; }
    }
    private Transform _interactivesGroup;
    public Transform InteractivesGroup {
        get { return _interactivesGroup; }
    }
    private Transform _navMarkerGroup;
    public Transform NavMarkerGroup {
        get { return _navMarkerGroup; }
    }

    private Transform _audioPoolGroup;
    public Transform AudioPoolGroup {
        get { return _audioPoolGroup; }
    }

    private Dictionary<GroupType, List<Transform>> _groupListDictionary = new Dictionary<GroupType, List<Transform>>();
    private Dictionary<GroupType, Transform> _groupParentDictionary = new Dictionary<GroupType, Transform>();

    private void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            // Only this component is removed; its GameObject and the first instance stay.
            Destroy(this);
        }

        if (_groupContainer == null) {
            _groupContainer = CreateGroup("Groups", null);
        }

        if (_particleGroup == null) {
            _particleGroup = CreateGroup("Particles", _groupContainer);
        }

        if (_interactivesGroup == null) {
            _interactivesGroup = CreateGroup("Interactives", _groupContainer);
        }

        if (_navMarkerGroup == null) {
            _navMarkerGroup = CreateGroup("NavMarkers", _groupContainer);
        }

        if (_audioPoolGroup == null) {
            _audioPoolGroup = CreateGroup("AudioPool", _groupContainer);
        }

        // Listeners that subscribe within 0.1 s, for example in Start, receive each group's
        // current list once.
        Invoke("InitialUpdate",0.1f);
           
    }

    Transform CreateGroup(string groupName, Transform parent) {
        // A leading slash limits GameObject.Find to the given root path, e.g. "/Groups" for the
        // root and "/Groups/Particles" for a child, so an existing container in the scene is
        // reused instead of duplicated.
        string path = "/" + (parent != null ? parent.name + "/" + groupName : groupName);
        GameObject group = GameObject.Find(path);
        if (group == null) {
            group = new GameObject(groupName);
            group.transform.parent = parent;
        }
        return group.transform;
    }

    private void InitialUpdate() {
        if (GroupUpdated != null) {
            foreach (GroupType g in _groupListDictionary.Keys) {
                GroupUpdated(g, _groupListDictionary[g].ToArray());
            }
        }

    }

    public void UpdateGroup(GroupType groupType, GroupAction action, Transform t) {
        if (!_groupListDictionary.ContainsKey(groupType)) {
            _groupListDictionary[groupType] = new List<Transform>();
            _groupParentDictionary[groupType] = CreateGroup(groupType.ToString(), _groupContainer);
        }
        // Adding an entry that is already present, or removing one that is absent, reaches the
        // return, so no event fires.
        if (action == GroupAction.Add && !_groupListDictionary[groupType].Contains(t)) {
            _groupListDictionary[groupType].Add(t);
        } else if (action == GroupAction.Remove && _groupListDictionary[groupType].Contains(t)) {
            _groupListDictionary[groupType].Remove(t);
        } else {
            return;
        }

        if (GroupUpdated != null) {
            GroupUpdated(groupType,_groupListDictionary[groupType].ToArray());
        }

        // Each Mini actually removed, including one removed by a destroyed GroupObject, is
        // reported to PlayerScore.
        if(action == GroupAction.Remove && groupType == GroupType.Mini) {
            PlayerScore.instance.RemoveMini();
        }

    }

    /// <summary>
    /// Returns a new array, so callers cannot change the stored list; an unused type yields an
    /// empty array.
    /// </summary>
    public Transform[] GetGroup(GroupType groupType) {
        if (_groupListDictionary.ContainsKey(groupType)) {
            return _groupListDictionary[groupType].ToArray();
        } else {
            return new Transform[] { };
        }
    }

    /// <summary>
    /// Null for a type that no UpdateGroup call has used yet.
    /// </summary>
    public Transform GetGroupParent(GroupType g) {
        if (_groupParentDictionary.ContainsKey(g)) {
            return _groupParentDictionary[g];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Spawned effects are parented under the Particles container.
    /// </summary>
    public Transform SpawnFX(GameObject g, Vector3 pos, Quaternion rot) {
        GameObject fx = (GameObject)Instantiate(g, pos, rot);
        fx.transform.parent = _particleGroup;
        return fx.transform;
    }
}
