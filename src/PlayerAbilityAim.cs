using UnityEngine;

/// <summary>
/// An ability aimed while its sticker is dragged: Activate shows the cursor, which follows the
/// pointer where it meets the ground, and the character turns toward it; letting go of the
/// sticker fires at the cursor.
/// </summary>
public class PlayerAbilityAim : PlayerAbility {
    [Header("Aiming")]
    [SerializeField] protected GameObject _cursor;
    [SerializeField] protected NavMeshMovement _movement;
    [SerializeField] private float _rotateSmooth = 10f;

    private bool _isAiming;

    public bool IsAiming {
        get { return _isAiming; }
    }

    public virtual void Awake() {
        _cursor.SetActive(false);
    }

    public override void Activate() {
        _isAiming = true;
        _cursor.SetActive(true);
        StartAiming();
    }

    /// <summary>
    /// Triggered comes before StopAiming, so an ability that finishes at once still unlocks the
    /// stickers after they were locked.
    /// </summary>
    public override void StopDrag() {
        _isAiming = false;
        _cursor.SetActive(false);
        Triggered();
        StopAiming();
    }

    public virtual void StartAiming() {
    }

    public virtual void StopAiming() {
    }

    public virtual void Update() {
        if (_isAiming) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float distance;
            if (new Plane(Vector3.up, transform.position).Raycast(ray, out distance)) {
                _cursor.transform.position = ray.GetPoint(distance);
            }
            RotateTowards(_cursor.transform.position);
        }
    }

    protected void RotateTowards(Vector3 target) {
        Vector3 direction = (target - transform.position).ReplaceY(0f);
        if (direction != Vector3.zero) {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), _rotateSmooth * Time.deltaTime);
        }
    }
}
