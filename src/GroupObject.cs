/*
 * Keeps this object registered in GroupManager under _myGroup. Start adds it and, if it has no
 * parent, places it under the group's container; SetGroup moves it between groups; OnDestroy
 * removes it. GroupManager.instance must exist by Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupObject : MonoBehaviour {
    [SerializeField] private GroupType _myGroup;

    public void SetGroup(GroupType gt) {
        // The object is detached only when it sits under the old group's container, so a custom
        // parent is kept and the re-parenting below is skipped.
        if (transform.parent == GroupManager.instance.GetGroupParent(_myGroup)) {
            transform.parent = null;
        }
        GroupManager.instance.UpdateGroup(_myGroup, GroupAction.Remove, transform);
        _myGroup = gt;
        GroupManager.instance.UpdateGroup(gt, GroupAction.Add, transform);
        if (transform.parent == null) {
            transform.parent = GroupManager.instance.GetGroupParent(_myGroup);
        }
    }

    private void Start() {
        GroupManager.instance.UpdateGroup(_myGroup, GroupAction.Add, transform);

        if (transform.parent == null) {
            transform.parent = GroupManager.instance.GetGroupParent(_myGroup);
        }
    }

    private void OnDestroy() {
        // The manager may already be gone, for example during scene unload.
        if (GroupManager.instance != null) {
            GroupManager.instance.UpdateGroup(_myGroup, GroupAction.Remove, transform);
        }
    }
}
