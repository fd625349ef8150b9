/*
 * Sticky trap. Enemies that touch it and report CanStick are stuck to it, up to the occupant
 * limit. Each occupant wears down durability; at zero, the trap spawns an effect and destroys
 * itself. Unstuck frees a slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BandAid : MonoBehaviour 
{
	[SerializeField] private float _durability = 10f;
	[SerializeField] private Collider _collider;
	[SerializeField] private int _maxOccupants = 4;
	[SerializeField] private GameObject _destroyFXPrefab;

	private List<GameObject> _occupants = new List<GameObject>();

	private void OnTriggerEnter(Collider other) 
	{
		if (other.tag == "Enemy")
		{
			if (!_occupants.Contains(other.gameObject) && _occupants.Count < _maxOccupants)
			{
				MegaStatusEffects stat = other.GetComponent<MegaStatusEffects>();
				if (stat.CanStick)
				{
					stat.Stuck(this.gameObject);
					_occupants.Add(other.gameObject);
				}
			}
		}
	}

	public void Unstuck(GameObject g)
	{
		if (_occupants.Contains(g))
		{
			_occupants.Remove(g);
		}
	}

	void Update () 
	{
		if (_occupants.Count > 0)
		{
			// Wear scales with occupants: three stuck enemies drain 3 per second, so the default
			// 10 lasts about 3.3 seconds.
			_durability -= (_occupants.Count * Time.deltaTime);
			if (_durability <= 0f)
			{
				CleanUp();
			}
		}
	}
	public void CleanUp()
	{
		GroupManager.instance.SpawnFX(_destroyFXPrefab, transform.position, transform.rotation);
		Destroy(this.gameObject);
	}
}
