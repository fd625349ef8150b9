/*
 * Toggle button that mutes or restores the global volume, saves the choice in PlayerPrefs and
 * fades AudioListener.volume toward the target each frame.
 */
using UnityEngine;

public class AudioToggleButton : ToggleButton
{
	private float OriginalVolume = 1.0f;
	private float TargetVolume = 1.0f;

	void Start()
	{
		OriginalVolume = PlayerPrefs.GetFloat( "AudioVolume", AudioListener.volume );

		// If the saved on/off state differs from the button's state, audio is silenced at once and
		// the button is toggled to match.
		if( ((PlayerPrefs.GetInt( "AudioEnabled", 1 ) == 1) != Enabled) )
		{
			AudioListener.volume = 0.0f;
			Toggle();
		}
	}

	public override void OnToggle()
	{
		TargetVolume = (Enabled) ? (OriginalVolume) : (0.0f);
		PlayerPrefs.SetInt( "AudioEnabled", (Enabled) ? (1) : (0) );
		PlayerPrefs.SetFloat( "AudioVolume", OriginalVolume );
		PlayerPrefs.Save();
        
    }

    void Update()
	{
		// TargetVolume starts at 1, so until OnToggle runs, the fade heads to full volume.
		if( !Mathf.Approximately( AudioListener.volume, TargetVolume ) )
		{
			AudioListener.volume = Mathf.Lerp( AudioListener.volume, TargetVolume, Time.deltaTime * 5.0f );
		}
	}
}
