/*
 * Contract for reacting to a whip at a given position.
 */
using UnityEngine;

public interface IWhippable
{
  void OnWhip(Vector3 position);	
}
