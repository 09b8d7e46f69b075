using UnityEngine;

public class FireballExplosionController : MonoBehaviour
{

    private ParticleSystem particleSystem;
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        this.particleSystem = this.GetComponent<ParticleSystem>();
        this.audioSource = this.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Waits until both the particles and the sound have ended, so the audio is not cut off.
        if (this.particleSystem.isStopped && !this.audioSource.isPlaying) {
            Destroy(this.gameObject);
        }
    }
}
