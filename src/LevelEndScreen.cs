/*
 * Shows the level result each time the screen is enabled. It reads the start and rescued amounts
 * and the star score from PlayerScore, then runs a chain of Invoke calls: ScoreTick counts the
 * shown score up every 0.05 seconds with a tick sound, StarTick then brings in one star every 0.2
 * seconds, and Transition fires half a second later. Update keeps fading fadeImage toward
 * fadeColor when useFade is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEndScreen : MonoBehaviour
{
	[SerializeField]
	private Text _scoreText, _countText;
	private int _score;
	private int _scoreTick = 0;
	private int _maxScore;
	private int _stars;
	private int _starTick = 0;

	[SerializeField]
	private Animator _scoreAnimator;
	[SerializeField]
	private Animator[] _starAnimators;

	[SerializeField]
	private Image _messageImage;
	[SerializeField]
	private Sprite[] _messageSprites;
	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private GameObject _retryButtonObject;
	[SerializeField]
	private GameObject _nextButtonObject;

	[Header( "Audio" )]
	[SerializeField]
	private AudioSource _audioSource;
	[SerializeField]
	private AudioClip[] _cheerSoundClips;
	[SerializeField]
	private AudioClip _scoreTickAudioClip;

	[Header( "Fade settings" )]
	[SerializeField]
	private bool useFade;
	[SerializeField]
	private Image fadeImage;
	[SerializeField]
	private CanvasGroup fadeCanvasGroup;
	[SerializeField]
	private Color fadeColor;
	[SerializeField]
	private float fadeSmooth = 3f;

	private void Update()
	{
		if( useFade )
		{
			fadeImage.color = Color.Lerp( fadeImage.color, fadeColor, fadeSmooth * Time.deltaTime );
		}
	}

	private void OnEnable()
	{
		GameOver();
	}

	private void GameOver()
	{
		_maxScore = PlayerScore.instance.StartAmount;
		_score = PlayerScore.instance.RescuedAmount;
		_stars = PlayerScore.instance.GetStarScore();
		// Next is offered only when at least one star was earned.
		_nextButtonObject.SetActive( _stars != 0 );

		fadeCanvasGroup.interactable = true;
		fadeCanvasGroup.blocksRaycasts = true;
		_countText.text = _maxScore.ToString( "D2" );
		// _messageSprites and _cheerSoundClips are indexed by star count, so each needs an entry
		// for every value GetStarScore can return.
		_messageImage.sprite = _messageSprites[_stars];
		_messageImage.SetNativeSize();

		_scoreAnimator.SetTrigger( "ScoreIn" );
		Invoke( "ScoreTick", 1f );
	}

	private void ScoreTick()
	{
		_audioSource.PlayOneShot( _scoreTickAudioClip );

		_scoreText.text = _scoreTick.ToString( "D2" );

		_scoreAnimator.SetTrigger( "ScoreUpdate" );

		// tick the score
		if( _scoreTick++ < _score )
		{
			Invoke( "ScoreTick", 0.05f );
		}
		else
		{
			StarTick();
		}
	}

	private void StarTick()
	{
		if( _stars > 0 )
		{
			// star the stars
			_starAnimators[_starTick].SetTrigger( "StarIn" );

			// allllllrightie...
			if( ++_starTick < _stars )
			{
				Invoke( "StarTick", 0.2f );
			}
			else
			{
				// set ready to move on
				Invoke( "Transition", 0.5f );
			}
		}
		else
		{
			// set ready to move on
			Invoke( "Transition", 0.5f );
		}

	}

	private void Transition()
	{
		_animator.SetTrigger( "Transition" );
	}

	public void RestartLevel()
	{
		Application.LoadLevel( Application.loadedLevel );
	}

	public void NextLevel()
	{
		GameController.Instance.TryOpenNextLevel( GameController.Instance.CurrentLevelData );
	}

	// called by animation
	private void MessageSound()
	{
		_audioSource.PlayOneShot( _cheerSoundClips[_stars] );
	}
}
