/*
 * Self-only ability with range 0, cooldown 2 and unlimited uses that makes the user untargetable.
 * After the base bookkeeping it clears isTargetable, switches to the special material, sets
 * IsSneaking and plays a sound. SneakMeleeAbility reads isTargetable to decide its damage and
 * reverses these changes.
 */
using UnityEngine;

public class SneakAbility : Ability
{

    MaterialTransitionController matControl;
    Animator animator;
    public PlayAttackScript soundScript;

    public SneakAbility(Character character) : base(character, 0, 0, 0, 2, -1, "Sneak", "Sneak", "SneakTrigger", canTargetSelf: true) {
        this.matControl = character.gameObject.GetComponent<MaterialTransitionController>();
        this.animator = character.gameObject.GetComponent<Animator>();
        this.soundScript = character.GetComponent<PlayAttackScript>();
        this.activeSprite = character.levelManager.activeSneakSprite;
        this.inactiveSprite = character.levelManager.inactiveSneakSprite;
    }


    public override void useAbilityOnCharacter(Character target)
    {
        base.useAbilityOnCharacter(target);
        target.isTargetable = false;
        this.matControl.switchToSpecialMaterial();
        this.animator.SetBool("IsSneaking", true);
        soundScript.PlaySneakSound();
    }
}
