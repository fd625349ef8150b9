/*
 * Forwards both hits and whip strikes to the linked lever's Toggle.
 */
using UnityEngine;

public class HittableSwitch : MonoBehaviour, IHittable, IWhippable {

	[SerializeField]
	private LeverSwitch _leverSwitch;

	public void OnHit() {
		_leverSwitch.Toggle();
	}

	public void OnWhip(Vector3 pos) {
		OnHit();
	}
}
