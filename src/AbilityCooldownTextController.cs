using UnityEngine;

public class AbilityCooldownTextController : MonoBehaviour {

    private TMPro.TextMeshProUGUI textMesh;

    // Start is called before the first frame update
    void Start() {
        this.textMesh = this.GetComponent<TMPro.TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// The text mesh is fetched in Start, so calls made before Start have nothing to write to.
    /// </summary>
    public void setCooldownStatus(bool isOnCooldown) {
        if (isOnCooldown) { this.textMesh.text = "On Cooldown";
        } else { this.textMesh.text = "Ready"; }
    }
}
