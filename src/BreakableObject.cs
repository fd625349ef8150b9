/*
 * Hits, whips and impacts all end in OnHit, which spawns the optional broken prefab at this
 * object's position and rotation and then destroys this object. The whip position and impact power
 * are ignored.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour, IHittable, IImpactable, IWhippable {

    [SerializeField] private GameObject _breakablePrefab;

    public void OnHit() {
        if (_breakablePrefab != null) {
            Instantiate(_breakablePrefab, transform.position, transform.rotation);
        }
        Destroy(gameObject);
    }
    public void OnWhip(Vector3 pos) {
        OnHit();
    }

    public void OnImpact(Vector3 pos, float power) {
        OnHit();
    }
}
