using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds from pooled AudioSources under GroupManager's AudioPool group; a source follows the
/// given transform while it plays and is reused once it is done.
/// </summary>
public class AudioManager : MonoBehaviour {
    public static AudioManager instance;

    private List<AudioSource> _pool = new List<AudioSource>();
    private Dictionary<AudioSource, Transform> _follow = new Dictionary<AudioSource, Transform>();

    private void Awake() {
        instance = this;
    }

    public void PlayAudio(Vector3 position, AudioClipCollection clipCollection, Transform follow = null) {
        AudioSource source = _pool.Find(s => !s.isPlaying);
        if (source == null) {
            source = new GameObject("PooledAudioSource").AddComponent<AudioSource>();
            source.transform.parent = GroupManager.instance.AudioPoolGroup;
            _pool.Add(source);
        }
        source.transform.position = position;
        source.clip = clipCollection.RandomClip();
        source.volume = clipCollection.volume;
        source.Play();
        _follow[source] = follow;
    }

    private void Update() {
        foreach (AudioSource source in _pool) {
            if (source.isPlaying && _follow[source] != null) {
                source.transform.position = _follow[source].position;
            }
        }
    }
}
