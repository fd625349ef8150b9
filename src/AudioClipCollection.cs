using UnityEngine;

/// <summary>
/// Interchangeable clips for one sound, played at one volume; each play picks a clip at random.
/// </summary>
[CreateAssetMenu]
public class AudioClipCollection : ScriptableObject {
    public AudioClip[] clips;
    public float volume = 1f;

    public AudioClip RandomClip() {
        return clips[Random.Range(0, clips.Length)];
    }
}
