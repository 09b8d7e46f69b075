/*
 * Melee attack whose damage depends on whether the user is sneaking, and which always ends the
 * sneak.
 */
using UnityEngine;

public class SneakMeleeAbility : MeleeAbility
{
    private int sneakDamage;

    MaterialTransitionController matControl;
    Animator animator;

    public SneakMeleeAbility(Character character, int damage, int sneakDamage, string abilityAnimationName) : base(character, damage, abilityAnimationName)
    {
        this.sneakDamage = sneakDamage;
        this.matControl = character.gameObject.GetComponent<MaterialTransitionController>();
        this.animator = character.gameObject.GetComponent<Animator>();

    }

    public SneakMeleeAbility(Character character, string abilityAnimationName) : base(character, abilityAnimationName) {

        this.sneakDamage = 3;
        this.matControl = character.gameObject.GetComponent<MaterialTransitionController>();
        this.animator = character.gameObject.GetComponent<Animator>();
    }


    public override void useAbilityOnCharacter(Character target)
    {

        // isTargetable being false counts as sneaking, and sneakDamage (3 by default) replaces
        // normal damage: with damage 1 and sneakDamage 3, a sneaking hit deals 3.
        if (this.character.isTargetable == true)
        {
            target.health -= this.damage;
        }
        else
        {
            target.health -= this.sneakDamage;
        }

        // Every hit restores the default material, the animator flag and targetability, whether or
        // not the user was sneaking.
        this.matControl.switchToDefaultMaterial();
        this.animator.SetBool("IsSneaking", false);

        this.character.isTargetable = true;
        // The rest mirrors Ability.useAbilityOnCharacter, which is not called here because it
        // would subtract damage a second time.
        target.health += this.healing;
        if (target.health > target.max_health)
        {
            target.health = target.max_health;
        }
        target.updateState();

        this.usesExpended += 1;

        this.cooldownProgress = 0;
    }
}
