using UnityEngine;

public class Rotator : MonoBehaviour {
  //Degress per second
  public Vector3 Axis;
  public float Speed;
  
  // Update is called once per frame
  void Update () {
    // Speed is degrees per second around Axis in local space.
    gameObject.transform.Rotate(Axis, Time.deltaTime * Speed);
  }
}
