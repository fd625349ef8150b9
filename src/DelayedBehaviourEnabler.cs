/*
 * Waits _startDelay seconds after Start, enables every listed behaviour, then removes only this
 * component so it fires once.
 */
using UnityEngine;

public class DelayedBehaviourEnabler : MonoBehaviour {

    [SerializeField] float _startDelay;
    [SerializeField] Behaviour[] _behavioursToEnable;

    void Start() {
        // Invoke finds Go by its name, so renaming the method breaks this call.
        Invoke("Go", _startDelay);
    }

    void Go() {
        if(_behavioursToEnable.Length > 0) {
            foreach(var b in _behavioursToEnable) {
                b.enabled = true;
            }
        }
        Destroy(this);
    }
}
