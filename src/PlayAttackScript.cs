using UnityEngine;

/// <summary>
/// Exposes one method per sound, so each can be called by name.
/// </summary>
public class PlayAttackScript : MonoBehaviour
{
    public AudioSource attackAudioSource;
    public AudioSource healAudioSource;
    public AudioSource sneakAudioSource;
    public AudioSource summonAudioSource;
    /// <summary>
    /// Each method needs its AudioSource assigned in the inspector.
    /// </summary>
    public void PlayAttackSound()
    {
        attackAudioSource.Play();
    }

    public void PlayHealSound()
    {
        healAudioSource.Play();
    }

     public void PlaySneakSound()
    {
        sneakAudioSource.Play();
    }

    public void PlaySummonSound()
    {
        summonAudioSource.Play();
    }
   
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
