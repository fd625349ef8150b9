/*
 * Collects the AbilityStickerDrag components below it and locks or unlocks them together, so only
 * one ability runs at a time. LockAllButMe marks an ability as in progress and locks the others;
 * Lock(false) clears that mark and unlocks them all.
 */
using UnityEngine;

public class AbilityStickerHolder : MonoBehaviour
{
	private bool _abilityInProgress;
	public bool AbilityInProgress
	{
		get
		{
			return _abilityInProgress;
		}
	}

	// cache for convenience
	private AbilityStickerDrag[] _stickers;
	
	private void Awake()
	{
		_stickers = GetComponentsInChildren<AbilityStickerDrag>();
		foreach( AbilityStickerDrag asd in _stickers )
		{
			asd.Holder = this;
		}
	}

	public AbilityStickerDrag GetSticker( int i )
	{
		return _stickers[i];
	}

	public void LockAllButMe( AbilityStickerDrag me )
	{
		_abilityInProgress = true;

		foreach( AbilityStickerDrag asd in _stickers )
		{
			if( asd != me )
			{
				asd.Lock( true );
			}
		}
	}

	public void Lock( bool b )
	{
		// Lock(true) leaves the in-progress flag as it is.
		if( !b )
		{
			_abilityInProgress = false;
		}

		foreach( AbilityStickerDrag asd in _stickers )
		{
			asd.Lock( b );
		}
	}
}
