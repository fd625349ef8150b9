/*
 * Lets the player drag one ability sticker out of its slot to fire a PlayerAbility, and shows the
 * cooldown as a radial fill. SetAbility hooks up the ability's events. A drag that starts while
 * the sticker is unlocked, idle and off cooldown follows the pointer, and once it passes the
 * activation distance, Activate locks the other stickers through the holder and fires the ability.
 * The ability's triggered event hides the sticker and locks all stickers; its finished event
 * starts the cooldown and unlocks them, after which Update eases the sticker back into its slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AbilityStickerDrag : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler, IEventSystemHandler
{
	[SerializeField]
	[Header( "THIS SHOULD BE FALSE IN MOST CASES" )]
	private bool _disabledForTutorialPurposes = false;

	[SerializeField]
	[Header( "Required Component" )]
	private Canvas _canvas;

	[SerializeField]
	private RectTransform _stickerRect;

	[SerializeField]
	private UnityEngine.UI.Image _abilityIconImage;

	[SerializeField]
	private UnityEngine.UI.Image _abilityBackgroundImage;

	private RectTransform _draggingPlane;	// private, this will be set by the canvas given in the Editor

	[SerializeField]
	private GameObject _activationFXPrefab;
	private PlayerAbility _ability;

	[SerializeField]
	private Color _abilityEnabledColor = Color.white;
	[SerializeField]
	private Color _abilityDisabledColor = new Color( 1f, 1f, 1f, 0.25f );
	private bool _locked = false;

	/// <summary>
	/// World-space distance between this object and the dragged sticker at which the ability fires;
	/// OnDrag checks it until it fires once per drag.
	/// </summary>
	private float _activationDragDistance = 6f;
	private bool _dragging = false;
	private bool _activated = false;

	private Vector3 _stickerRectStartPosition;
	private Vector3 _stickerRectStartScale;
	private float _iconScaleSmooth = 5f;
	private float _stickerRectMoveSmooth = 10f;

	/// <summary>
	/// Absolute Time.time at which the cooldown ends; it starts at zero, so a fresh sticker shows
	/// full and can be dragged at once.
	/// </summary>
	private float _cooldownTime;
	/// <summary>
	/// True from Activate until the ability's finished event; while set, the sticker can't be
	/// dragged and is not pulled back to its slot.
	/// </summary>
	private bool _abilityBusy;

	private AbilityStickerHolder _holder;
	public AbilityStickerHolder Holder
	{
		set
		{
			_holder = value;
		}
	}

	[SerializeField]
	[Header( "Audio" )]
	private AudioSource _audio;
	[SerializeField]
	private AudioClipCollection _beginDragAudioClips;
	[SerializeField]
	private AudioClipCollection _activateAudioClips;

	private void Awake()
	{
		if( _disabledForTutorialPurposes )
		{
			gameObject.SetActive( false );
		}
		else
		{
			// The parent must carry an AbilityStickerHolder, because the lock calls use _holder
			// without a null check.
			_holder = transform.parent.GetComponent<AbilityStickerHolder>();

			_draggingPlane = _canvas.transform as RectTransform;

			// store the starting position of the sticker, used to return it when not in use
			_stickerRectStartPosition = _stickerRect.transform.localPosition;
			_stickerRectStartScale = _stickerRect.transform.localScale;

			// Stays hidden until SetAbility supplies an ability; every handler does nothing while
			// _ability is null.
			if( _ability == null )
			{
				_stickerRect.gameObject.SetActive( false );
			}
		}
	}

	public void SetAbility( PlayerAbility a )
	{
		_ability = a;
		// These two events drive the lock and cooldown cycle, and OnDestroy removes them again.
		_ability.AbilityFinished += OnAbilityFinished;
		_ability.AbilityTriggered += OnAbilityTriggered;

		_abilityIconImage.sprite = _ability.IconSprite;
		_abilityBackgroundImage.sprite = _ability.IconSprite;

		_stickerRect.gameObject.SetActive( true );
	}

	private void OnDestroy()
	{
		if( _ability != null )
		{
			_ability.AbilityFinished -= OnAbilityFinished;
			_ability.AbilityTriggered -= OnAbilityTriggered;
		}
	}

	private void OnAbilityLock( bool b )
	{
		Lock( b );
	}

	// triggered by the PlayerAbility when the sticker is released on the correct spot
	private void OnAbilityTriggered()
	{
		if( _ability != null )
		{
			// hide it visually, so it's only used to store the active icon while ability has not ended
			_stickerRect.localScale = Vector3.zero;
			_stickerRect.localPosition = _stickerRectStartPosition;

			// Locks every sticker, this one included, until OnAbilityFinished unlocks them.
			_holder.Lock( true );
		}
	}

	// triggered by the PlayerAbility when the ability is ready
	private void OnAbilityFinished()
	{
		if( _ability != null )
		{
			_abilityBusy = false;		// enable this sticker to be dragged as well
			// Example: a Cooldown of 8 finishing at Time.time 20 sets 28, so Update shows a fill
			// of 0 at once, 0.5 at 24 and full from 28.
			_cooldownTime = Time.time + _ability.Cooldown;

			_holder.Lock( false );
		}
	}

	// the actual update loop where the sticker's visuals are updated
	private void Update()
	{
		if( _ability != null )
		{
			if( _locked || _ability.IsDisabled )
			{
				if( _abilityIconImage.color != _abilityDisabledColor )
				{
					_abilityIconImage.color = _abilityDisabledColor;	// same here, no lerping, it needs to be an instant 'lock'
				}
			}
			if( !_locked && !_ability.IsDisabled )
			{
				if( _abilityIconImage.color != _abilityEnabledColor )
				{
					_abilityIconImage.color = _abilityEnabledColor;	// same here, no lerping, it needs to be an instant 'unlock'
				}
			}

			if( !_dragging && !_abilityBusy )	// aka: not being dragged and ability needs to be active
			{
				// Smoothed return to the slot. Since _abilityBusy stays true after the trigger,
				// the zero scale set there holds until the ability finishes, and only then does
				// the sticker grow back.
				_stickerRect.transform.localPosition = Vector3.Lerp( _stickerRect.transform.localPosition, _stickerRectStartPosition, _stickerRectMoveSmooth * Time.deltaTime );
				_stickerRect.localScale = Vector3.Lerp( _stickerRect.transform.localScale, _stickerRectStartScale, _iconScaleSmooth * Time.deltaTime );
			}

			float fill = 1f - Mathf.Clamp01( (_cooldownTime - Time.time) / _ability.Cooldown );
			_abilityIconImage.fillAmount = fill;
		}
	}

	public void OnBeginDrag( PointerEventData eventData )
	{
		if( _ability != null )
		{
			// All five checks must pass, or the drag is ignored; _dragging then stays false, so
			// OnDrag and OnEndDrag do nothing.
			if( !LevelController.instance.Paused && !_locked  && !_abilityBusy && _cooldownTime < Time.time && !_ability.IsDisabled )
			{
				_dragging = true;
				// Shrinks the sticker while it is held; Update restores _stickerRectStartScale
				// after release.
				_stickerRect.transform.localScale = Vector3.one * 0.75f;
				_audio.PlayOneShot( _beginDragAudioClips.RandomClip() );
			}
		}
	}

	public void Lock( bool b )
	{
		// Lock is ignored until an ability is set.
		if( _ability != null )
		{
			_locked = b;
		}
	}

	// triggered when dragged over the act area, tells the ability it is 'charged'
	private void Activate()
	{
		if( _ability != null )
		{
			// Marks the holder busy and locks the other stickers, so only one ability can be
			// charged at a time.
			_holder.LockAllButMe( this );

			// Makes OnDrag call Activate only once per drag; OnEndDrag clears it.
			_activated = true;
			GroupManager.instance.SpawnFX( _activationFXPrefab, _stickerRect.position, Quaternion.identity );
			_abilityBusy = true;
			_ability.Activate();
			_audio.PlayOneShot( _activateAudioClips.RandomClip() );

			// yuck, anti-design... but less work
			_ability.gameObject.SendMessage( "StopPushing" );
		}
	}

	public void OnDrag( PointerEventData data )
	{
		if( _ability != null && _dragging )
		{
			Vector3 pointerPos;
			// Get the correct pointerPos position on the draggingPlane. This handles the Z positioning
			if( RectTransformUtility.ScreenPointToWorldPointInRectangle( _draggingPlane, data.position, data.pressEventCamera, out pointerPos ) )
			{
				_stickerRect.transform.position = pointerPos;
			}

			if( !_activated )
			{
				// have we been dragged enough?
				if( Vector3.Distance( transform.position, _stickerRect.position ) > _activationDragDistance )
				{
					Activate();
				}
			}
		}
	}

	public void OnEndDrag( PointerEventData eventData )
	{
		if( _ability != null && _dragging )
		{
			// The sticker snaps back to its slot whatever the outcome.
			_stickerRect.transform.localPosition = _stickerRectStartPosition;

			if( !_activated )
			{
				// fall back when not dragged enough
			}
			else
			{
				// Only a drag that passed the activation distance tells the ability that the drag
				// ended.
				_ability.StopDrag();
			}

			// reset variables
			_activated = false;
			_dragging = false;
		}
	}
}
