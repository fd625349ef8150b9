/*
 * Empty component whose only effect is requiring an Image on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class DragCard : MonoBehaviour
{
}
