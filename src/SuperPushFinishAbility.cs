/*
 * Push variant constructed with canTargetEmpty and canTargetCover set. When used, it first tries a
 * one-cell push of targetCharacter toward the chosen cell. If that doPush returns false, it falls
 * back to a pushAmount push directed away from the caster.
 */
using UnityEngine;

public class SuperPushFinishAbility : PushAbility
{
    public Vector2 targetCell;

    public SuperPushFinishAbility(Character character, int pushAmount, int pushDamage, string abilityAnimationName) : base(character, pushAmount, pushDamage, abilityAnimationName)
    {
        canTargetEmpty = true;
        canTargetCover = true;
    }

    public override void useAbilityOnCharacter(Character target)
    {
        targetCell = target.posInGrid;
        // With targetCharacter at (3,3) and a chosen cell of (3,4), the first direction is (0,1);
        // with the caster at (2,3), the fallback direction is (1,0).
        Vector2 pushDirection = (targetCell - targetCharacter.posInGrid);

        if (!doPush(targetCharacter, 1, pushDirection))
        {
            doPush(targetCharacter, pushAmount, targetCharacter.posInGrid - character.posInGrid);
        }
    }

    public override void useAbility(Vector2 targetCell)
    {
        base.useAbility(targetCell);
        this.targetCell = targetCell;
        Vector2 pushDirection = (targetCell - targetCharacter.posInGrid);

        if (!doPush(targetCharacter, 1, pushDirection))
        {
            doPush(targetCharacter, pushAmount, targetCharacter.posInGrid - character.posInGrid);
        }
    }
}
