using UnityEngine;

/// <summary>
/// Super push ability is used by player characters.
/// After it is used on a target, it readies a follow-up push ability
/// in the character's ability controller.
/// </summary>
public class SuperPushAbility : Ability
{

    private SuperPushFinishAbility pushAbility;

    private AbilityController abilityController;

    /// <summary>
    /// pushAmount and pushDamage belong to the follow-up ability. This step deals no damage itself.
    /// </summary>
    public SuperPushAbility(Character character, int pushAmount, int pushDamage, string abilityAnimationName) : base(character, 0, 0, 1, -1, -1, "Push", "Push", "PushTrigger", canTargetEnemies:true, canTargetAllies:true) {
        this.pushAbility = new SuperPushFinishAbility(character, pushAmount, pushDamage, "Push");
        this.abilityController = character.GetComponent<AbilityController>();

    }

    /// <summary>
    /// Counts as a use, then readies the follow-up push on the same target by selecting it in the
    /// ability controller with abilityExpended false.
    /// </summary>
    public override void useAbilityOnCharacter(Character targetCharacter)
    {
        base.useAbilityOnCharacter(targetCharacter);
        this.pushAbility.targetCharacter = targetCharacter;
        this.abilityController.isReadyingAbility = true;
        this.abilityController.selectedAbility = this.pushAbility;
        this.abilityController.abilityExpended = false;
    }


 }
