/*
 * Plays out a player's chosen ability as a chain of per-frame stages. A left click on a usable
 * cell while readying commits the ability and sets LevelManager.turnLock. The character then turns
 * toward the cell and triggers the animation. It waits for the animation state to start and then
 * end, and applies the ability at that end. After the ability unlocks, it marks a target with no
 * health left as dead and releases the turn lock. Only one stage flag is handled per frame, in the
 * order the else-if chain lists them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerAbilityController : AbilityController
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// The base setup runs first, and character is cached for Update, which reads it every frame.
    /// </summary>
    public override void Initialize(GridThing grid, string idleAnimationName) {
        base.Initialize(grid, idleAnimationName);

        character = GetComponent<Character>();
    }

    /// <summary>
    /// Third stage flag; the first three stage flags are inherited, and this one follows
    /// animationLock2.
    /// </summary>
    bool animationLock3;


    // Update is called once per frame
    void Update()
    {
        // Readying is cancelled when the turn passes or the ability has already been used.
        if (!character.isMyTurn || abilityExpended) {
            isReadyingAbility = false;
        }

        if (isReadyingAbility) {
            showCancelAbilityButton();
        }

        if(abilityLock)
        {
            // rotation
            // saving the direction to look to in a variable
            Quaternion newRotation = Quaternion.identity;
            bool ignoreAnimation = false;

            // A self-target needs no rotation, so the animation starts at once.
            if (targetCharacter != character)
            {
                newRotation = Quaternion.LookRotation(grid.gridIndexToWorldPosition(targetCell, transform.position) - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, rotationSpeed * Time.deltaTime);
            } else {
                ignoreAnimation = true;
            }


            // Slerp closes only part of the gap each frame, so the trigger waits until the facing
            // is within 0.1 degrees.
            if (ignoreAnimation || Quaternion.Angle(transform.rotation, newRotation) < 0.1f)
            {
                GetComponent<Animator>().SetTrigger(selectedAbility.animationTriggerName);

                abilityLock = false;
                animationLock = true;
            }
        }
        else if (animationLock)
        {
            AnimatorStateInfo currentAnimation = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

            // Waits for layer 0 to enter the ability's animation state first; otherwise the state
            // before the transition would pass the "not playing" check right away.
            if(currentAnimation.IsName(selectedAbility.abilityAnimationName))
            {
                animationLock = false;
                animationLock2 = true;
            }
        } else if (animationLock2) {
            AnimatorStateInfo currentAnimation = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

            // Leaving the animation state means the animation has played, so the effect is applied
            // at that moment.
            if (!currentAnimation.IsName(selectedAbility.abilityAnimationName)) {
                selectedAbility.useAbilityOnCharacter(targetCharacter);

                animationLock2 = false;
                animationLock3 = true;
            }
        } else if (animationLock3) {
            // The ability may hold its own lock after being used; the turn stays locked until it
            // releases.
            if(!selectedAbility.isLocked()) {
                animationLock3 = false;

                // Death is recorded only here, after the ability fully finishes.
                if (targetCharacter.health <= 0) {
                    targetCharacter.isAlive = false;
                }

                // Releasing the global lock lets turn-gated code such as HighlightPath and the
                // enemy state machine go on.
                LevelManager.turnLock = false;
            }
        }
        else if(!abilityExpended && isReadyingAbility && Input.GetMouseButtonDown(0))
        {
            cancelAbilityButton.GetComponent<Button>().onClick.AddListener(handleCancelAbility);


            Vector2 pos;
            // True only when the mouse is over a grid cell, which is written to pos.
            bool cellSelected = grid.getSelectedCell(out pos);

            if(cellSelected && canUseAbility(pos))
            {
                isReadyingAbility = false;
                abilityLock = true;

                // Set at commit time, so movement previews and other turn logic pause through the
                // whole animation chain.
                LevelManager.turnLock = true;

                targetCell = pos;

                highlightAbility.clear();
                hideCancelAbilityButton();

                // Marks the ability as spent, so readying stops and HighlightAbility clears its
                // markers on later frames.
                abilityExpended = true;

                character.levelManager.hideAbilityUI();
            }
        }
    }
}
