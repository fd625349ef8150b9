/*
 * On creation, plays the optional break sound at this position and pushes every rigidbody on this
 * object and its children outward from a point at the position minus explosionOffset. Afterwards
 * it destroys itself once no child pieces remain.
 */
using UnityEngine;

public class BreakableExplode : MonoBehaviour {
    [SerializeField]
    private AudioClipCollection _audioClips;

    public Vector3 explosionOffset;
    public float explosionForce = 3f;
    public float explosionRadius = 3f;
    public float randomX;
    public float randomZ;

    void Awake () {
        if(_audioClips != null) {
            AudioManager.instance.PlayAudio(transform.position, _audioClips, null);
        }

        Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in rbs) {
            // The random X/Z shift is drawn per rigidbody, so each piece gets its own blast centre
            // within ±randomX and ±randomZ.
            rb.AddExplosionForce(explosionForce, transform.position - explosionOffset + new Vector3(UnityEngine.Random.Range(-randomX, randomX), 0, UnityEngine.Random.Range(-randomZ, randomZ)), explosionRadius);
        }
    }

    private void Update() {
        if(transform.childCount <= 0) {
            Destroy(gameObject);
        }
    }
}
