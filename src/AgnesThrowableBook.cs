/*
 * Thrown projectile. Launch detaches it from its holder, pushes it forward with an impulse, and
 * starts a random spin and the life countdown. It ends on the first trigger hit within the layer
 * mask or when its lifespan runs out. Either way, DestroyObject applies an area impact to every
 * collider within the radius, spawns an effect and destroys the book.
 */
using UnityEngine;

public class AgnesThrowableBook : MonoBehaviour 
{
	[SerializeField] private float _speed = 60f;
	[SerializeField] private float _stunDuration = 5f;
	[SerializeField] private LayerMask _hitCheckLayerMask;
	[SerializeField] private Rigidbody _rigidbody;

	private bool _thrown = false;
	[SerializeField] private Animator _animator;
	[SerializeField] private Transform _book;

	private Vector3 _bookRotation;


	[SerializeField] private float _lifeSpan = 10f;
	[SerializeField] private float _impactRadius = 5f;
	[SerializeField] private GameObject _impactParticlePrefab;

	public void Launch()
	{
		transform.parent = null;
		_animator.SetTrigger("Close");
		_rigidbody.AddForce(transform.forward * _speed, ForceMode.Impulse);
		// Integer Random.Range excludes the maximum, so each axis gets -500 to 400 degrees per
		// second in steps of 100.
		_bookRotation = new Vector3(Random.Range(-5, 5), Random.Range(-5, 5), Random.Range(-5, 5)) * 100f;
		_thrown = true;
	}

	void OnTriggerEnter(Collider other)
	{
		if (!MathUtils.IsInLayerMask(other.gameObject, _hitCheckLayerMask))
		{
			return;
		}

		if (other.gameObject.tag == "Enemy")
		{
			other.gameObject.SendMessage("KnockoutStun", _stunDuration);
		}
		else if (other.gameObject.GetComponent<IHittable>() != null)
		{
			other.gameObject.GetComponent<IHittable>().OnHit(); 
		}

		DestroyObject();
	}

	void Update()
	{
		if (_thrown)
		{
			_book.Rotate(_bookRotation * Time.deltaTime);
		}

		// The countdown only runs after Launch, so a book still being held never expires.
		_lifeSpan -= _thrown ? Time.deltaTime : 0;

		if (_lifeSpan < 0)
		{
			DestroyObject();
		}
	}

	private void DestroyObject()
	{
		Collider[] cols = Physics.OverlapSphere(transform.position, _impactRadius);
		foreach (Collider col in cols)
		{
			if (col.tag == "Enemy")
			{
				col.gameObject.GetComponent<MegaStatusEffects>().OnImpact(transform.position, 10);
			}
			else
			{
				col.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
			}
		}

		GroupManager.instance.SpawnFX(_impactParticlePrefab, transform.position, transform.rotation);


		Destroy(gameObject);
	}
}
