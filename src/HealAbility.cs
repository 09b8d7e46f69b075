/*
 * Heals allies or the user but never enemies; the second constructor gives 1 heal, range 1,
 * cooldown 1 and one use. isValidTarget also rejects anyone already at max_health, so
 * canUseAbility refuses full-health targets.
 */
using UnityEngine;

public class HealAbility : Ability {

  public HealAbility(Character character, int healAmount, int range, int cooldown, int maxUses, string abilityAnimationName) 
  : base (character, 0, healAmount, range, cooldown, maxUses, "Heal", abilityAnimationName, "HealTrigger", false, true, false, false, true) {
    this.activeSprite = character.levelManager.activeHealSprite;
    this.inactiveSprite = character.levelManager.inactiveHealSprite;
  }
  public HealAbility(Character character, string abilityAnimationName) : base(character, 0, 1, 1, 1, 1, "Heal", abilityAnimationName, 
  "HealTrigger", false, true, false, false, true) {
    this.activeSprite = character.levelManager.activeHealSprite;
    this.inactiveSprite = character.levelManager.inactiveHealSprite;
  }

  public override bool isValidTarget(Character targetCharacter) {
    if (!base.isValidTarget(targetCharacter)) { return false; }
    return targetCharacter.health < targetCharacter.max_health; // also, target must need healing
  }
}
