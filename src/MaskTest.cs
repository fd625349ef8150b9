/*
 * Tests a peel effect. While the object is dragged, the pointer's distance from it drives a
 * smoothed progress from 0 to 1, which picks a frame from _maskSprites. Once progress passes 0.9,
 * the mask hides and a separate sticker appears and follows the pointer. Ending the drag resets
 * everything, and progress then eases back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MaskTest : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[SerializeField]
	private Sprite[] _maskSprites;

	[SerializeField]
	private Image _maskImage;

	[SerializeField]
	[Range( 0f, 1f )]
	private float _progress;

	private Vector3 _dragPosition;

	[SerializeField]
	private Canvas _canvas;
	private RectTransform _draggingPlane;

	private bool _dragging;

	[SerializeField]
	private float _dragDistance = 10f;
	private float _progressSmooth = 10f;
	private int _spriteNum;

	private bool _popped;
	[SerializeField]
	private RectTransform _dragStickerRect;
	[SerializeField]
	private GameObject _dragSticker;
	private Vector3 _dragStickerStartPosition;

	private void Awake()
	{
		_draggingPlane = _canvas.transform as RectTransform;

		_dragStickerStartPosition = _dragSticker.transform.localPosition;
	}

	private void Update()
	{
		if( _dragging )
		{
			float newProgress = Vector3.Distance( _dragPosition, transform.position );
			newProgress = Mathf.Clamp01( newProgress / _dragDistance );
			// With _progressSmooth at 10 and a 0.02 second frame, a fifth of the remaining gap
			// closes each frame.
			_progress = Mathf.Lerp( _progress, newProgress, _progressSmooth * Time.deltaTime );

			if( !_popped )
			{
				if( _progress > 0.9f )
				{
					_popped = true;
					_dragSticker.SetActive( true );
					_maskImage.enabled = false;
				}
			}
		}
		else
		{
			_progress = Mathf.Lerp( _progress, 0f, _progressSmooth * Time.deltaTime );
		}

		// Example: 5 sprites and progress 0.5 give frame 2; progress 1 gives 5, which is clamped
		// to the last frame, 4.
		_spriteNum = Mathf.Clamp( Mathf.FloorToInt( _maskSprites.Length * _progress ), 0, _maskSprites.Length - 1 );
		_maskImage.sprite = _maskSprites[_spriteNum];
	}

	public void OnBeginDrag( PointerEventData data )
	{
		_dragging = true;
	}

	public void OnDrag( PointerEventData data )
	{
		Vector3 pointerPos;
		// Get the correct pointerPos position on the draggingPlane. This handles the Z positioning
		if( RectTransformUtility.ScreenPointToWorldPointInRectangle( _draggingPlane, data.position, data.pressEventCamera, out pointerPos ) )
		{
			_dragPosition = pointerPos;
			if( _popped )
			{
				// Smoothed, so the sticker trails the pointer.
				_dragSticker.transform.position = Vector3.Lerp( _dragSticker.transform.position, pointerPos, _progressSmooth * Time.deltaTime );
			}
		}
	}

	public void OnEndDrag( PointerEventData eventData )
	{
		_dragging = false;
		_popped = false;
		_dragSticker.SetActive( false );
		_maskImage.enabled = true;
		_dragSticker.transform.localPosition = _dragStickerStartPosition;
	}
}
