/*
 * Reusable asset holding the configuration for new NavTargets. It has no transform or runtime
 * state, and its priority decides which NavMeshMovement slot a target fills.
 */
using UnityEngine;

[CreateAssetMenu]
public class NavTargetSettings : ScriptableObject {

    public TargetPriority priority;


    public bool run = true;

    public float agentStoppingDistance = 1f;
    public float agentSpeedModifier = 1f;

    public bool ignorePathInvalid;

    [Header("Line of Sight")]
    public bool needsLineOfSight = true;

    public float lastSightedTimeOut = 1f;


    [Header("Detection")]
    public bool needsDetectionProximity = true;
    public float detectionRange = 18f;

    public float lastDetectedTimeOut = 1f;

}
