/*
 * Contract for receiving an impact at a position with a force.
 */
using UnityEngine;

public interface IImpactable {
  void OnImpact(Vector3 position, float force);
}
