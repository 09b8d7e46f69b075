using UnityEngine;

public class AbilityChargesTextController : MonoBehaviour {

    private TMPro.TextMeshProUGUI textMesh;

    void Awake() {
        this.textMesh = this.GetComponent<TMPro.TextMeshProUGUI>();
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// A negative count shows "Unlimited charges", matching how Ability treats maxUses below zero.
    /// </summary>
    public void setChargesAmount(int numCharges) {
        if (numCharges < 0) { this.textMesh.text = "Unlimited charges";
        } else { this.textMesh.text = "Charges left: " + numCharges; }
    }
}
