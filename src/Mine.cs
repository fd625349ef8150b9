/*
 * A thrown mine. Launch moves it along an arc through a midpoint to a random spot, and iTween
 * calls Land on arrival, which arms the mine and starts its lifetime countdown. Once the mine has
 * landed, an Enemy-tagged collider in the layer mask sets it off at once. Otherwise it explodes by
 * itself when the time runs out. Explode pushes the victim if there is one, spawns particles,
 * raises OnExploded and destroys the mine.
 */
using UnityEngine;

public class Mine : MonoBehaviour {

    public event System.EventHandler OnExploded;

	[SerializeField]
	private GameObject _particlePrefab;

	[SerializeField]
	private LayerMask _layerMask;

    [SerializeField]
    private float _throwHeight = 3f;
    [SerializeField]
    private float _throwSpeed = 20f;
    [SerializeField]
    private iTween.EaseType _throwEaseType;
    [SerializeField] 
    private float _throwForce = 5f;

    [SerializeField]
    private float _lifeTime = 10f;
    [SerializeField]
    private Component _halo;

    private bool _landed = false;
	
	private float _timeLeft;

	public void Launch(float range){
		// The target lies one unit behind the mine, offset by a random unit-sphere vector passed
		// through Vector3Ext.Multiply with range, 0 and range.
		Vector3 target = transform.position - transform.forward + Vector3Ext.Multiply(Random.onUnitSphere, range, 0, range);
		Vector3 halfWay = transform.position + (target - transform.position) / 2;
        // Sets an absolute world height that grows with throw distance. Example: a 10 unit throw
        // with _throwHeight 3 peaks at y=5.
        halfWay.y = _throwHeight + Vector3.Distance(transform.position, target)/5;
        Vector3[] path = new[] { halfWay, target };
		iTween.MoveTo(this.gameObject, 
              iTween.Hash("path", path, 
              "speed", _throwSpeed, 
              "easeType", _throwEaseType, 
              "oncomplete", "Land"));
	}

	public void Land(){
		_timeLeft = _lifeTime;
		_landed = true;
	}

	void Update(){
		if (_landed){
			_timeLeft -= Time.deltaTime;
			if (_timeLeft < 0f){
				Explode(null);
			}
		}
	}

	void OnTriggerEnter(Collider other){
		// Contacts before Land are ignored, so the mine cannot go off in flight.
		if (!_landed || !MathUtils.IsInLayerMask(other.gameObject, _layerMask)){
			return;
		}

        if (other.gameObject.tag == "Enemy")
            Explode(other.gameObject);
    }

    void Explode(GameObject victim){
        // Pushes the victim from the point on its collider nearest the mine, with _throwForce. The
        // victim needs both MegaStatusEffects and a Collider.
        if (victim != null)
            victim.GetComponent<MegaStatusEffects>().OnImpact(victim.GetComponent<Collider>().bounds.ClosestPoint(transform.position), _throwForce);
        GroupManager.instance.SpawnFX(_particlePrefab, transform.position, Quaternion.identity);
        // A timed explosion passes a null victim, so only the effect and the event happen.
        if (OnExploded != null)
            OnExploded(this, null);
        Destroy(this.gameObject);
    }
}
