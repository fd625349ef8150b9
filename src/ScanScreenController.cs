/*
 * Runs the sticker scanning screen by polling the metaio tracker and unlocking matching stickers.
 * FindStickers checks every tracking id each frame and queues any sticker whose marker is tracked.
 * ShowStickers takes one queued sticker at a time: it unlocks and saves a new one with an unlock
 * effect, or briefly shows the confirmation for one already unlocked. The two coroutines share
 * only _foundStickerQueue. An extra marker one id past the last sticker unlocks all stickers and
 * sets every level to three stars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScanScreenController : MonoBehaviour 
{
	[SerializeField]
	private StickerDatabase _stickerDatabase;

	[SerializeField]
	[UnityEngine.Serialization.FormerlySerializedAs( "_testImage" )]
	private Image _confirmationImage;

	[SerializeField]
	private GameObject _alreadyScanned;

	[SerializeField]
	private GameObject _stickerUnlockMomemtPrefab;

	[SerializeField]
	private Transform _stickerSpawnPoint;

	/// <summary>
	/// Buffer that getTrackingValues fills for each id; it is reused on every call.
	/// </summary>
	private float[] _trackingValues = new float[7];

	private bool _autoFocussed = false;

	/// <summary>
	/// Static, so the all-unlock marker takes effect only once while the app runs, even across
	/// scene loads.
	/// </summary>
	private static bool _quaretia;

	private void Start()
	{
		ShowAlreadyScanned( false );
		StartCoroutine( FindStickers() );
		StartCoroutine( ShowStickers() );
	}

	public void BackToMenu()
	{
		StopCoroutine( ShowStickers() );
		StopCoroutine( FindStickers() );

		GameController.Instance.OpenMainMenu();
	}

	/// <summary>
	/// Stickers found by FindStickers and waiting for ShowStickers. Contains only skips entries
	/// still waiting, so a marker that stays in view is queued again after each dequeue.
	/// </summary>
	private Queue<StickerData> _foundStickerQueue = new Queue<StickerData>();

	private void ShowNewlyUnlocked( StickerData sticker )
	{
		GameObject obj = (GameObject)Instantiate( _stickerUnlockMomemtPrefab, _stickerSpawnPoint.position, Quaternion.identity );
		obj.GetComponent<StickerUnlockMoment>().StickerSprite = sticker.StickerSprite;
	}

	private void ShowAlreadyScanned( bool active, Sprite spr = null )
	{
		_confirmationImage.sprite = spr;		// always set, cause it keeps resting to a generic sprite for some reason
		_confirmationImage.SetNativeSize();
		_confirmationImage.enabled = active;
		_alreadyScanned.SetActive( active );
	}

	private IEnumerator FindStickers()
	{
		while( true )
		{
			// can only do this after scanner UI is activated, so target can't be called before scanner can be called
			if( !_autoFocussed )
			{
				// Retried every frame until EnableAutoFocus returns true.
				_autoFocussed = EnableAutoFocus();
			}

			for( int i = 0; i < _stickerDatabase.AllStickers.Length; i++ )
			{
				// the +1 is there because metaio is 1 based
				if( metaio.MetaioSDKUnity.getTrackingValues( i + 1, _trackingValues ) > 0 )
				{
					StickerData sticker = _stickerDatabase.AllStickers[i];
					if( !_foundStickerQueue.Contains( sticker ) )
					{
						_foundStickerQueue.Enqueue( sticker );
					}
				}
			}

			// the marker after the last sticker unlocks everything
			if( !_quaretia && metaio.MetaioSDKUnity.getTrackingValues( _stickerDatabase.AllStickers.Length + 1, _trackingValues ) > 0 )
			{
				Debug.LogWarning( "FOUND QUARETIA!!" );
				_quaretia = true;

				StickerData[] stickers = _stickerDatabase.AllStickers;
				for( int i = 0; i < stickers.Length; i++ )
				{
					stickers[i].IsUnlocked = true;
				}

				LevelData[] levels = GameController.Instance.LevelDatabase.AllLevels;
				for( int i = 0; i < levels.Length; i++ )
				{
					levels[i].StarScore = 3;
					// Example: levels 0, 1, 2 and 3 get 0, 3, 7 and 10.
					levels[i].CompletionTime = Mathf.RoundToInt( i * 3.3f );
				}
			}

			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator ShowStickers()
	{
		while( true )
		{
			if( _foundStickerQueue.Count > 0 )
			{
				StickerData sticker = _foundStickerQueue.Dequeue();
				// Example: with two already-unlocked stickers queued, the first is dropped
				// silently and only the second shows the confirmation.
				if( !sticker.IsUnlocked )
				{
					sticker.IsUnlocked = true;
					ShowNewlyUnlocked( sticker );
					GameController.Instance.SaveGame();
					// Holds the next sticker back until this unlock effect, which stops itself
					// after 5 seconds, has played.
					yield return new WaitForSeconds( 5.5f );
				}
				else
				{
					if( _foundStickerQueue.Count == 0 )	// ensures the message isn't shown all the time, while still has stickers in queue
					{
						ShowAlreadyScanned( true, sticker.StickerSprite );
						yield return new WaitForSeconds( 2f );
						ShowAlreadyScanned( false );
					}
				}
			}

			yield return new WaitForEndOfFrame();
		}
	}

	// this was way behind on Metaio SDK 6.. !!
	public bool EnableAutoFocus()
	{
		try
		{
			// Reaches the Android camera opened by the tracker through JNI and switches it to
			// continuous picture focus.
			AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");		
			AndroidJavaClass ioAndroid = new AndroidJavaClass("com.metaio.sdk.jni.IMetaioSDKAndroid");
			AndroidJavaObject camera = ioAndroid.CallStatic<AndroidJavaObject> ("getCamera", unityActivity);
			
			if (camera != null)
			{
				// Get camera parameters
				AndroidJavaObject parameters = camera.Call<AndroidJavaObject>("getParameters");
				// Set the continuous picture focus mode
				parameters.Call("setFocusMode", parameters.GetStatic<string>("FOCUS_MODE_CONTINUOUS_PICTURE"));
				// Set camera parameters
				camera.Call("setParameters", parameters);
				
				return true;
			}
			else
			{
				Debug.LogError("metaioSDK.enableAutoFocus: Camera not available");	
				// Returning false makes FindStickers try again on the next frame.
				return false;
			}
		}
		catch ( System.Exception )
		{
			// Any exception counts as done, so FindStickers stops retrying.
			return true;
		}
	}
}
