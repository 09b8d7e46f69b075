using UnityEngine;

/// <summary>
/// Plays the footstep sound when called. The call has to come from elsewhere, such as an animation
/// event.
/// </summary>
public class PlayFootstepScript : MonoBehaviour
{
    public AudioSource audioSource;
    public void PlayFootstep()
    {
        audioSource.Play();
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
