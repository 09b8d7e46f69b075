using UnityEngine;

public class CharacterTurnMessageController : MonoBehaviour
{

    private TMPro.TextMeshProUGUI textMesh;

    // Start is called before the first frame update
    void Start()
    {
        this.textMesh = this.GetComponent<TMPro.TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The text mesh is set in Start. For example, "Wizard" shows as "Wizard's Turn".
    /// </summary>
    public void updateCharacterName(string characterName) {
        this.textMesh.text = characterName + "'s Turn";
    }
}
