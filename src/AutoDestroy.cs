/*
 * Destroys its own game object once the accumulated frame time passes the serialized lifetime.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
  private float _age = 0.0f;
  [SerializeField] private float _time = 5.0f;

  private void Update() {
    _age += Time.deltaTime;
    if (_age > _time) {
      Destroy(gameObject);
    }
  }
}
