/*
 * Lays out a centred row of heart objects on a canvas that turns to match the camera each frame,
 * and shows health by filling the leftmost hearts. Initialize must run before updateState, because
 * it creates the hearts array.
 */
using UnityEngine;

public class HeartsCanvasController : MonoBehaviour
{
    public GameObject HeartPrefab;

    public int heartCount;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private GameObject[] hearts;
    private bool[] isFilled;

    private float heartSpacingFactor;

    private float canvasWidth;
    
    // Update is called once per frame
    void Update()
    {
        transform.forward = Camera.main.transform.forward;
    }

    public void Initialize(int numberOfHearts, float heartSpacingFactor)
    {
        this.heartSpacingFactor = heartSpacingFactor;
        canvasWidth =GetComponent<RectTransform>().rect.width;
        heartCount = numberOfHearts;
        isFilled = new bool[numberOfHearts];
        hearts = new GameObject[numberOfHearts];

        float heartSpacing = canvasWidth / heartSpacingFactor;
        // Spacing s is the canvas width divided by the factor. Odd counts centre the middle heart:
        // 3 hearts start at -s, giving -s, 0, s.
        float startingPoint = -1.0f * (heartCount / 2) * heartSpacing;

        if (heartCount % 2 == 0)
        {
            // Even counts straddle zero: 4 hearts start at -1.5s, giving -1.5s, -0.5s, 0.5s, 1.5s.
            startingPoint = -1.0f * ((heartCount - 1) * heartSpacing) / 2;
        }

        for (int i = 0; i < heartCount; i++)
        {
            isFilled[i] = true;
            hearts[i] = Instantiate(HeartPrefab, transform);
            hearts[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(startingPoint + i*heartSpacing, 0);
        }

    }

    public void updateState(int updatedHealth)
    {
        // Fills the first updatedHealth hearts and empties the rest. Zero or negative empties all
        // of them, and a value above heartCount fills all of them.
        for (int i = 0; i < heartCount; i++)
        {
            if (updatedHealth > 0)
            {
                hearts[i].GetComponent<HeartController>().setFull();
                updatedHealth--;
            } else
            {
                hearts[i].GetComponent<HeartController>().setEmpty();
            }
        }
    }
}
