/*
 * Builds a tooltip text for an ability. updateText only composes and stores the message; show
 * writes it to the TextMeshPro component, fetching that component again so it works even before
 * Start has run. hide deactivates the whole object.
 */
using UnityEngine;

public class AbilityDescriptionController : MonoBehaviour {

  public GameObject textChild;

  private TMPro.TextMeshProUGUI textMesh;
  private string message;

  // Start is called before the first frame update
  void Start() {
    this.textMesh = this.GetComponent<TMPro.TextMeshProUGUI>();
  }

  // Update is called once per frame
  void Update() {
  }
  public void updateText(Ability ability) {
    this.message = "";
    // Depletion takes precedence over cooldown, so at most one status line appears.
    if (ability.isDepleted()) {
      this.message += "OUT OF CHARGES\n\n";
    } else if (ability.isOnCooldown()) {
      this.message += "ON COOLDOWN (" + ability.getNumberOfTurnsUntilOffCooldown() +" turn";
      if (ability.getNumberOfTurnsUntilOffCooldown() != 1) { this.message += "s"; }
      this.message += ")\n\n";
    }
    this.message += ability.abilityName + "\n";
    if (ability.damage > 0) { this.message += "-Damage: " + ability.damage + "\n";
    } else if (ability.healing > 0) { this.message += "-Healing: " + ability.healing + "\n"; }
    this.message += "-Range: " + ability.range + "\n";
    if (ability.maxUses < 0) {
      this.message += "-Unlimited uses\n";
    } else {
      this.message += "-" + ability.getNumberOfUsesLeft() + " charge";
      if (ability.getNumberOfUsesLeft() != 1) { this.message += "s"; }
      this.message += " left\n";
    }
    // The shown count is cooldown minus 1: cooldown 3 reads "Goes on cooldown for 2 turns", while
    // a cooldown of 1, 0 or a negative value reads "No cooldown".
    if (ability.cooldown <= 1) { this.message += "-No cooldown"; } else {
      this.message += "-Goes on cooldown for " + (ability.cooldown - 1) + " turn";
      if (ability.cooldown - 1  != 1) { this.message += "s";}
      this.message += "\n";
    }
  }
  public void hide() {
    this.gameObject.SetActive(false);
  }

  public void show() {
    this.textMesh = this.GetComponent<TMPro.TextMeshProUGUI>();
    this.textMesh.text = this.message;
  }

}
