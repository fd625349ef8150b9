/*
 * Opens or closes a door according to a Switchable power source, polled every frame. When powered,
 * the door takes the opposite of its configured start state; when unpowered or when no source is
 * set, it returns to the start state. The boolean door state means closed. UpdateDoor sets the
 * animator flag, the collider and the nav mesh obstacle together, so a closed door blocks both
 * physics and path finding. Editor gizmos show the current door icon and a line to the power
 * source.
 */
using UnityEngine;

public class Door : MonoBehaviour {

	[Header("Required Components")]
	[SerializeField]
	private NavMeshObstacle	_obstacle;
	
	[SerializeField]
	private Animator		_animator;
	
	[SerializeField]
	private Renderer		_renderer;
	
	[SerializeField]
	private Collider		_collider;
	
	[SerializeField][Header("Single Button/Lever or PowerNode")]
	private Switchable		_powerSource;
	
	
	/// <summary>
	/// The unpowered target state: true when the start state is Closed. Like _doorState, true means
	/// closed.
	/// </summary>
	private bool _activeState;
	
	/// <summary>
	/// The state last applied through UpdateDoor, where true means closed.
	/// </summary>
	private bool _doorState;
	
	private bool _powered;
	
    public enum DoorState {Open, Closed}

	[Header("This is also the UNPOWERED state!")]
	[SerializeField]
	private DoorState _startState = DoorState.Open;
	
	void Awake(){
		// Example: a start state of Open gives false, so the door opens in Awake and closes once
		// the source reports power.
		_activeState = _startState == DoorState.Closed;
		UpdateDoor(_activeState);
		_animator.SetTrigger("Start");
	}
	
	void Update () {
		if (_powerSource != null) {
			_powered = _powerSource.IsPowered();
		} else {
			_powered = false;
		}
		
		if (_powered){
			// Compares against the inverse of the unpowered state, so UpdateDoor runs only on a
			// change and not on every frame.
			if (_doorState != !_activeState){
				UpdateDoor(!_activeState);
			}
		} else {
			if (_doorState != _activeState){
				UpdateDoor(_activeState);
			}
		}
	}
	
	/// <summary>
	/// True closes the door: it sets the animator's "Closed" flag and enables the collider and the
	/// obstacle. False opens it and disables both.
	/// </summary>
	private void UpdateDoor(bool b){
		_doorState = b;
		_animator.SetBool("Closed", _doorState);
		_collider.enabled = _doorState;
		_obstacle.enabled = _doorState;
	}
	
	public void Colorize(Color c){
		_renderer.materials[0].SetColor("_Color", c);
	}
	
	void OnDrawGizmos(){
		
		// At edit time the icon comes from _startState; in play mode from _doorState, where true
		// means closed.
		bool drawOpenIcon = _startState == DoorState.Open;
		
		Gizmos.DrawIcon(transform.TransformPoint(new Vector3(0, 2f, 0)), "Interactives/" + ((Application.isPlaying ? !_doorState : drawOpenIcon) ? "Door_Open.png" : "Door_Closed.png"), true);
		
		if (_powerSource != null){
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, _powerSource.transform.position);
		} else {
			Gizmos.DrawIcon(transform.position, "Interactives/PowerNode_None.png");
		}
	}
}
