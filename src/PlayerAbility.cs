using System;
using UnityEngine;

/// <summary>
/// Base of the player's abilities. The ability sticker calls Activate and, for a drag that
/// activated it, StopDrag; the ability reports Triggered once it fires and Finished once it is
/// over, which starts the sticker's cooldown.
/// </summary>
public class PlayerAbility : MonoBehaviour {
    public event Action AbilityTriggered;
    public event Action AbilityFinished;

    [Header("Ability")]
    [SerializeField] private AbilitySettings _settings;
    [SerializeField] private bool _isDisabled;

    public Sprite IconSprite {
        get { return _settings.icon; }
    }

    public float Cooldown {
        get { return _settings.cooldown; }
    }

    public bool IsDisabled {
        get { return _isDisabled; }
        set { _isDisabled = value; }
    }

    public virtual void Activate() {
        Triggered();
    }

    protected void Triggered() {
        if (AbilityTriggered != null) {
            AbilityTriggered();
        }
    }

    public virtual void Finished() {
        if (AbilityFinished != null) {
            AbilityFinished();
        }
    }

    public virtual void StopDrag() {
    }
}
