/*
 * Runs an enemy's ability as a frame-by-frame sequence instead of waiting for input.
 * handleAbilityStart only records the ability and target. Update then moves through readying,
 * turning to face the target, firing the animation trigger, waiting for the animation to start and
 * then end, applying the ability, and waiting for the ability to unlock. The branches form an
 * else-if chain, so only one stage runs per frame. LevelManager.turnLock is held from readying
 * until the last stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnemyAbilityController : AbilityController
{
    private bool animationLock3;

    // Start is called before the first frame update
    void Start()
    {

    }

    void Update()
    {
        if (abilityLock)
        {
            Quaternion newRotation = Quaternion.identity;

            bool selfCast = false;

            if (targetCharacter != character)
            {
                newRotation = Quaternion.LookRotation(grid.gridIndexToWorldPosition(targetCell, transform.position) - this.transform.position);
                // Slerp closes a fixed share of the remaining angle each frame: with rotationSpeed
                // 10 and a 0.016 s frame it turns 16% of the way, so the gap shrinks until it is
                // under the 0.1 degree test below.
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, newRotation, rotationSpeed * Time.deltaTime);
            }
            else
            {
                selfCast = true;
            }

            if (selfCast || (Quaternion.Angle(this.transform.rotation, newRotation) < 0.1f))
            {
                GetComponent<Animator>().SetTrigger(selectedAbility.animationTriggerName);

                abilityLock = false;

                animationLock = true;
            }

        }

        //Wait until start animation begins
        else if (animationLock)
        {
            AnimatorStateInfo stateInfo = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

            if (stateInfo.IsName(selectedAbility.abilityAnimationName))
            {
                animationLock = false;

                animationLock2 = true;
            }
        }

        //Once you can tell the animation is starting, wait for it to end, then attack, and then go to buffer
        else if (animationLock2)
        {
            AnimatorStateInfo stateInfo = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

            // The ability takes effect only once the animator has left the named state, that is,
            // after the cast animation has played out.
            if (!stateInfo.IsName(selectedAbility.abilityAnimationName))
            {
                selectedAbility.useAbilityOnCharacter(targetCharacter);

                animationLock2 = false;
                animationLock3 = true;
            }
        }

        //Loop till target character has finished taking damage
        else if (animationLock3)
        {
            if (!selectedAbility.isLocked())
            {

                animationLock3 = false;

                if (targetCharacter.health <= 0)
                    targetCharacter.isAlive = false;

                LevelManager.turnLock = false;
            }
        }

        else if (isReadyingAbility)
        {
            isReadyingAbility = false;

            abilityLock = true;

            LevelManager.turnLock = true;

            targetCell = targetCharacter.posInGrid;
        }
    }

    /// <summary>
    /// Unlike the base version, this does no usability check and no highlighting.
    /// </summary>
    public override void handleAbilityStart(Ability ability, Character targetCharacter)
    {
        this.targetCharacter = targetCharacter;

        isReadyingAbility = true;

        selectedAbility = ability;
    }
}
