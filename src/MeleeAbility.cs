/*
 * Melee attack with range 1, enemies only, and cooldown and uses both -1, meaning unlimited. It
 * keeps the base damage logic. The Euclidean range check limits it to the four orthogonal
 * neighbours. Without a damage argument it deals 1.
 */
using UnityEngine;

public class MeleeAbility : Ability
{
    public MeleeAbility(Character character, int damage, string abilityAnimationName) : base(character, damage, 0, 1, -1, -1, "Melee", abilityAnimationName, "AttackTrigger", canTargetEnemies:true) {
      this.activeSprite = character.levelManager.activeAttackSprite;
        this.inactiveSprite = character.levelManager.inactiveAttackSprite;
    }

    public MeleeAbility(Character character, string abilityAnimationName) : base(character, 1, 0, 1, -1, -1, "Melee", abilityAnimationName, "AttackTrigger", canTargetEnemies:true) {
        this.activeSprite = character.levelManager.activeAttackSprite;
        this.inactiveSprite = character.levelManager.inactiveAttackSprite;
    }
}
