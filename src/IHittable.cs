/*
 * Contract for objects that react to a hit, with no arguments.
 */
using UnityEngine;

public interface IHittable 
{
  void OnHit();
}
