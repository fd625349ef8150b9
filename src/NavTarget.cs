/*
 * Per-target navigation record used by NavMeshMovement. Its configuration fields mirror
 * NavTargetSettings, while transform, the two deadline properties and the two NavCheckDebug fields
 * are runtime state written during checks. The settings constructor copies configuration only and
 * leaves transform null for the caller to fill. The copy constructor also copies transform, but
 * not the deadlines or debug states.
 */
using UnityEngine;

[System.Serializable]
public class NavTarget {
    public Transform transform;
    public TargetPriority priority;

    public bool run = true;

    public float agentStoppingDistance = 1f;
    public float agentSpeedModifier = 1f;

    public bool ignorePathInvalid;

    [Header("Line of Sight")]
    public bool needsLineOfSight = true;

    /// <summary>
    /// Holds the time until which the target still counts as sighted, i.e. the last sighting plus
    /// lastSightedTimeOut, not the moment of the sighting itself.
    /// </summary>
    private float _lastSightedTime;
    public float lastSightedTimeOut = 1f;
    /// <summary>
    /// Yeah, Maybe or Nope from the latest check; written by the checks but never read by them.
    /// </summary>
    public NavCheckDebug hasLineOfSight;

    [Header("Detection")]
    public bool needsDetectionProximity = true;
    /// <summary>
    /// Compared against straight-line distance, so obstacles do not affect detection range.
    /// </summary>
    public float detectionRange = 18f;

    /// <summary>
    /// Same kind of grace deadline for detection: the last in-range time plus lastDetectedTimeOut.
    /// </summary>
    private float _lastDetectedTime;
    public float lastDetectedTimeOut = 1f;
    public NavCheckDebug hasDetected;

    public float lastSightedTime {
        get { return _lastSightedTime; }
        set { _lastSightedTime = value; }
    }

    public float lastDetectedTime {
        get { return _lastDetectedTime; }
        set { _lastDetectedTime = value; }
    }

    public NavTarget() {
        this.transform = null;
    }

    public NavTarget(NavTarget n) {
        this.transform = n.transform;
        this.priority = n.priority;
        this.run = n.run;
        this.agentStoppingDistance = n.agentStoppingDistance;
        this.agentSpeedModifier = n.agentSpeedModifier;
        this.ignorePathInvalid = n.ignorePathInvalid;
        this.needsLineOfSight = n.needsLineOfSight;
        this.lastSightedTimeOut = n.lastSightedTimeOut;
        this.needsDetectionProximity = n.needsDetectionProximity;
        this.detectionRange = n.detectionRange;
        this.lastDetectedTimeOut = n.lastDetectedTimeOut;
    }

    public NavTarget(NavTargetSettings n) {
        this.priority = n.priority;
        this.run = n.run;
        this.agentStoppingDistance = n.agentStoppingDistance;
        this.agentSpeedModifier = n.agentSpeedModifier;
        this.ignorePathInvalid = n.ignorePathInvalid;
        this.needsLineOfSight = n.needsLineOfSight;
        this.lastSightedTimeOut = n.lastSightedTimeOut;
        this.needsDetectionProximity = n.needsDetectionProximity;
        this.detectionRange = n.detectionRange;
        this.lastDetectedTimeOut = n.lastDetectedTimeOut;
    }


}
