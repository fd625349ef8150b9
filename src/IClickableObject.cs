/*
 * Contract for handling a click, given the clicking player's object.
 */
using UnityEngine;

public interface IClickableObject {
  void OnClick(GameObject playerObject);
}
