/*
 * Base for image toggle buttons. Toggle flips the flag, shows the matching on or off sprite, and
 * then calls the subclass's OnToggle.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public abstract class ToggleButton : MonoBehaviour {
  [SerializeField] protected Sprite OnImage;
  [SerializeField] protected Sprite OffImage;
  [SerializeField] protected bool Enabled;
  [SerializeField] protected Image ImageRenderer;

  public void Toggle() {
    Enabled = !Enabled;
    ImageRenderer.overrideSprite = Enabled ? OnImage : OffImage;
    OnToggle();
  }

  public abstract void OnToggle();
}
