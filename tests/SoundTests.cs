/*
 * Tests the game's audio pieces through a test host: pooled playback via AudioManager and
 * GroupManager, a mute toggle that saves to PlayerPrefs and fades the listener volume, a button
 * that plays clips on press and release, and a component that plays clip collections at intervals.
 * Each test builds objects and sets private fields by name with Set. It then advances time with
 * Host.Frame or Host.Run and checks Host.Log and component state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundTests : GameTest {
    readonly Sprite on = new Sprite(), off = new Sprite();

    /// <summary>
    /// Each clip is ms samples at 1000 Hz, so it lasts ms milliseconds; for example, Sound(0.4f,
    /// 100, ...) gives 0.1 s clips.
    /// </summary>
    static AudioClipCollection Sound(float volume, int ms, params string[] clips) => Asset<AudioClipCollection>("Sound",
        "volume", volume, "clips", clips.Select(c => AudioClip.Create(c, ms, 1, 1000, false)).ToArray());

    /// <summary>
    /// Log entries with this prefix are counted as plays by pooled sources.
    /// </summary>
    const string Pooled = "PooledAudioSource plays ";

    /// <summary>
    /// AudioManager.instance and GroupManager.instance are read only after this object exists.
    /// </summary>
    static void Managers() => new GameObject("Managers", typeof(GroupManager), typeof(AudioManager));

    [Fact]
    public void PlayAudioUsesPooledSources() {
        Managers();
        var sound = Sound(0.4f, 100, "A", "B");
        var walker = new GameObject("Walker").transform;
        AudioManager.instance.PlayAudio(Vector3.one, sound, walker);
        AudioManager.instance.PlayAudio(Vector3.up, sound);
        var pool = GroupManager.instance.AudioPoolGroup;
        var first = pool.GetComponentInChildren<AudioSource>();
        Assert.True(first.isPlaying && first.volume == 0.4f && sound.clips.Contains(first.clip));
        Assert.Equal(Vector3.one, first.transform.position);
        walker.position = Vector3.left;
        // One frame is enough for the source started with walker to follow walker's new position.
        Host.Frame();
        Assert.Equal(Vector3.left, first.transform.position);
        // 0.2 s outlasts the 0.1 s clip, so the source has stopped.
        Host.Run(0.2f);
        Assert.False(first.isPlaying);
        AudioManager.instance.PlayAudio(Vector3.zero, sound);
        AudioManager.instance.PlayAudio(Vector3.zero, sound);
        walker.position = Vector3.right;
        Host.Frame();
        // The two later plays reuse the two idle sources instead of growing the pool, and the
        // reused first source no longer follows walker.
        Assert.Equal(2, pool.childCount);
        Assert.Equal(Vector3.zero, first.transform.position);
        // Four plays in total: two before and two after the wait.
        Assert.Equal(4, Host.Log.Count(l => l.StartsWith(Pooled)));
    }

    AudioToggleButton Toggler() {
        var go = new GameObject("T", typeof(RectTransform));
        // The frame lets the button set up before the caller reads its image.
        var b = Set(go.AddComponent<AudioToggleButton>(), "OnImage", on, "OffImage", off, "Enabled", true, "ImageRenderer", go.AddComponent<Image>());
        Host.Frame();
        return b;
    }

    static Sprite Shown(ToggleButton b) => b.GetComponent<Image>().overrideSprite;

    [Fact]
    public void AudioToggleMutesRestoresSavesAndFades() {
        var button = Toggler();
        button.Toggle();
        Assert.True(Shown(button) == off && PlayerPrefs.GetInt("AudioEnabled", 1) == 0);
        Host.Frame();
        // One frame into the fade, volume is 0.9; after 3 s it reaches 0.
        Assert.Equal(0.9f, AudioListener.volume, 3);
        Host.Run(3f);
        Assert.Equal(0f, AudioListener.volume, 3);
        Object.Destroy(button.gameObject);
        button = Toggler();
        Assert.Same(off, Shown(button));
        button.Toggle();
        Host.Run(3f);
        Assert.Same(on, Shown(button));
        Assert.Equal(1f, AudioListener.volume, 3);
        button.Toggle();
        // After the final Toggle mutes again and the host resets, a new button must start muted
        // with volume already 0.
        Host.Reset(Application.persistentDataPath);
        button = Toggler();
        Assert.True(AudioListener.volume == 0f && Shown(button) == off);
    }

    [Fact]
    public void ButtonSoundPlaysOnPressAndRelease() {
        // The fixed seed makes 20 presses pick both D1 and D2 in the same way on every run.
        Random.seed = 1;
        var audio = new GameObject("Button").AddComponent<AudioSource>();
        var button = Set(audio.gameObject.AddComponent<ButtonSound>(), "_audio", audio,
            "_buttonDown", Sound(0.5f, 1000, "D1", "D2"), "_buttonUp", Sound(0.8f, 1000, "U"));
        var data = new UnityEngine.EventSystems.PointerEventData(null);
        for (int i = 0; i < 20; i++) button.OnPointerDown(data);
        Assert.True(Host.Log.Contains("Button plays D1") && Host.Log.Contains("Button plays D2") && audio.volume == 0.5f);
        button.OnPointerUp(data);
        Assert.True(Host.Log.Last() == "Button plays U" && audio.volume == 0.8f);
        // With no collections, press and release log nothing. The count stays at 20 presses plus 1
        // release, and the 1 s clip U keeps playing.
        Set(button, "_buttonDown", null, "_buttonUp", null);
        button.OnPointerDown(data);
        button.OnPointerUp(data);
        Assert.True(Host.Log.Count == 21 && audio.isPlaying);
    }

    [Fact]
    public void AudioManagerTestPlaysEveryInterval() {
        Random.seed = 1;
        Managers();
        var follower = Set(new GameObject("F").AddComponent<AudioManagerTest>(),
            "_clipCollections", new[] { Sound(1f, 300, "A"), Sound(1f, 300, "B") }, "_playInterval", 0.05f, "_followMe", true);
        var still = Set(new GameObject("S").AddComponent<AudioManagerTest>(),
            "_clipCollections", new[] { Sound(1f, 300, "C") }, "_playInterval", 0.25f);
        still.transform.position = new Vector3(9, 0, 0);
        // The still source plays C every 0.25 s, so 1 s gives 4 plays.
        Host.Run(1f);
        Assert.Equal(4, Host.Log.Count(l => l == Pooled + "C"));
        Assert.True(Host.Log.Contains(Pooled + "A") && Host.Log.Contains(Pooled + "B"));
        // Only the follower has _followMe set, so its sources move with it while C stays at (9, 0,
        // 0).
        follower.transform.position = new Vector3(0, 5, 0);
        still.transform.position = new Vector3(9, 5, 0);
        Host.Frame();
        var at = GroupManager.instance.AudioPoolGroup.GetComponentsInChildren<AudioSource>()
            .Where(a => a.isPlaying).Select(a => a.transform.position).ToList();
        Assert.Contains(new Vector3(0, 5, 0), at);
        Assert.Contains(new Vector3(9, 0, 0), at);
        Assert.DoesNotContain(Vector3.zero, at);
    }
}
