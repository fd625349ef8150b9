/*
 * A timed buff object. On Start it sends Haka(true) to its parent and plays the music particles.
 * After Duration, which is 8 s unless set before Start, it moves the particles to the shared group
 * with a ParticleStopper, sends Haka(false) and destroys itself.
 */
using UnityEngine;
public class HakaBuff : MonoBehaviour {
    [SerializeField]private ParticleSystem _musicParticleSystem;
    private float _duration = 8f;

    public float Duration {
        set { _duration = value; }
    }

    private void Start () {
        transform.parent.SendMessage("Haka",true);
        _musicParticleSystem.Play();
        Invoke("Stop",_duration);
    }

    private void Stop (){
        _musicParticleSystem.transform.parent = GroupManager.instance.ParticleGroup;
        ParticleStopper ps = _musicParticleSystem.gameObject.AddComponent<ParticleStopper>();
        ps.primarySystem = _musicParticleSystem;
        _musicParticleSystem.Stop();
        transform.parent.SendMessage("Haka",false);
        Destroy(this.gameObject);
    }
}
