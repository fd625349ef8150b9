/*
 * Sets every sticker and level at once, then reloads the current scene. Unlock(true) unlocks all
 * stickers and gives each level three stars; Unlock(false) relocks all but the Kandyman stickers
 * and zeroes every level. Start must run before Unlock.
 */
using UnityEngine;

public class DebugStickerUnlocker : MonoBehaviour
{
	private StickerDatabase _stickerDatabase;
	private LevelDatabase _levelDatabase;

	private void Start()
	{
		_stickerDatabase = GameController.Instance.StickerDatabase;
		_levelDatabase = GameController.Instance.LevelDatabase;
	}

	public void Unlock( bool b )
	{
		for( int i = 0; i < _stickerDatabase.AllStickers.Length; i++ )
		{
			StickerData sd = _stickerDatabase.AllStickers[i];
			if( sd.Character == PrilenorCharacter.Kandyman )
			{
				sd.IsUnlocked = true;
			}
			else
			{
				sd.IsUnlocked = b;
			}
		}

		for( int i = 0; i < _levelDatabase.AllLevels.Length; i++ )
		{
			LevelData ld = _levelDatabase.AllLevels[i];
			ld.StarScore = b ? 3 : 0;
			ld.CompletionTime = b ? Mathf.RoundToInt( i * 3.3f ) : 0;
		}

		Application.LoadLevel( Application.loadedLevel );
	}
}
