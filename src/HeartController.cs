using UnityEngine;

/// <summary>
/// A single heart sprite. It is turned to face the same way as the camera every frame.
/// </summary>
public class HeartController : MonoBehaviour
{
    public Sprite fullHeart;
    public Sprite emptyHeart;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // This billboards the heart, so it stays readable from any camera angle.
        transform.forward = Camera.main.transform.forward;
    }

    public void setEmpty()
    {
        GetComponent<SpriteRenderer>().sprite = emptyHeart;
    }

    public void setFull()
    {
        GetComponent<SpriteRenderer>().sprite = fullHeart;
    }
}
