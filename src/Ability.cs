/*
 * Holds one ability of a character: its stats, the kinds of target it accepts, and counters for
 * cooldown and charges. canUseAbility checks range and the selected grid cell, then defers to
 * isValidTarget and isPathToTargetObstructed, which subclasses override. useAbilityOnCharacter
 * applies damage and healing, clamps health to max_health and resets the counters. A negative
 * cooldown or maxUses means no limit. The cooldown counter only advances through updateCooldown,
 * so isOnCooldown clears only as that is called.
 */
using UnityEngine;

public class Ability {
    public Character character;
    public Sprite activeSprite;
    public Sprite inactiveSprite;

    public int damage;
    public int healing;
    public int range;
    public string abilityName;
    public int cooldown;
    public int maxUses;
    protected bool locked;

    public bool canTargetSelf;
    public bool canTargetEnemies;
    public bool canTargetAllies;
    public bool canTargetCover;
    public bool canTargetEmpty;

    public string abilityAnimationName;
    public string animationTriggerName;

    protected int cooldownProgress; // number of turns since using ability
    protected int usesExpended;

    public Ability(

        Character character,
        int damage,
        int healing,
        int range,
        int cooldown,
        int maxUses,
        string abilityName,
        string abilityAnimationName,
        string animationTriggerName,
        bool canTargetEnemies = false,
        bool canTargetAllies = false,
        bool canTargetCover = false,
        bool canTargetEmpty = false,
        bool canTargetSelf = false) {

        this.character = character;
        this.canTargetSelf = canTargetSelf;
        this.damage = damage;
        this.healing = healing;
        this.range = range;
        this.cooldown = cooldown;
        this.maxUses = maxUses;
        this.abilityName = abilityName;
        this.abilityAnimationName = abilityAnimationName;
        this.animationTriggerName = animationTriggerName;

        this.canTargetEnemies = canTargetEnemies;
        this.canTargetAllies = canTargetAllies;
        this.canTargetCover = canTargetCover;
        this.canTargetEmpty = canTargetEmpty;

        // Starting progress at cooldown makes the ability ready at once: cooldown 2 gives progress
        // 2, and isOnCooldown returns false.
        this.cooldownProgress = cooldown;
        this.usesExpended = 0;
    }

    public virtual void useAbilityOnCharacter(Character target) {
        // Damage is subtracted before healing is added, and only the upper bound is clamped, so
        // health can end below zero here.
        target.health -= this.damage;
        target.health += this.healing;
        if (target.health > target.max_health) {
            target.health = target.max_health;
        }
        target.updateState();

        this.usesExpended += 1;

        // Resetting to 0 starts the cooldown: with cooldown 2, isOnCooldown stays true until
        // updateCooldown has run twice.
        this.cooldownProgress = 0;
    }

    public virtual void useAbility(Vector2 targetCell) {

    }

    public void updateCooldown() { this.cooldownProgress += 1; }

    /// <summary>
    /// This is zero or negative once the ability is ready, and has no meaning for a negative
    /// cooldown.
    /// </summary>
    public int getNumberOfTurnsUntilOffCooldown() { return this.cooldown - this.cooldownProgress; }

    public bool isOnCooldown() {
        if (this.cooldown < 0) {
            //infinite cooldown
            return false;
        }

        return this.cooldownProgress < this.cooldown;
    }

    public bool isDepleted() {
        if (this.maxUses < 0) {
            //infinite uses
            return false;
        }

        // With maxUses 3 the ability counts as depleted after the third use.
        return this.usesExpended >= this.maxUses;
    }

    public virtual bool isValidTarget(Character targetCharacter) {

        // Untargetable or dead characters are rejected before any team check, so self-targeting
        // also fails while isTargetable is false.
        if (!targetCharacter.isTargetable || !targetCharacter.isAlive) { return false; }

        // Any other team counts as an enemy. The self check can come after this because the user
        // always shares its own team.
        if (this.character.teamID != targetCharacter.teamID) {
            return this.canTargetEnemies;
        }

        if (this.character == targetCharacter) { return this.canTargetSelf; }

        return (this.character.teamID == targetCharacter.teamID && this.canTargetAllies);
    }

    public virtual bool isLocked() {
        return this.locked;
    }

    public virtual bool isUsable() {
    // A movementLock on the user's movement controller blocks the ability regardless of cooldown
    // and charges.
    return !this.isOnCooldown() && !this.isDepleted() && !this.character.movementController.movementLock;
  }

  public virtual void finish() { }

  public virtual int getNumberOfUsesLeft() {
    // This is negative when maxUses is negative, so callers check maxUses first for the unlimited
    // case.
    return this.maxUses - this.usesExpended;
  }

  public virtual bool isPathToTargetObstructed(Vector3 start, Vector3 end, GridThing grid) {
    return false;
  }

  public virtual bool canUseAbility(Vector2 selectedCell, GridThing grid, Character targetCharacter) {
    int selectedCellX = (int)selectedCell[0];
    int selectedCellY = (int)selectedCell[1];

    // Distance is Euclidean, so range 1 excludes diagonal cells, which are about 1.41 away.
    if (Vector2.Distance(selectedCell, this.character.posInGrid) > this.range) { return false;} // selectedCell must be within range

    // The indices are the truncated vector components. An unoccupied cell passes only when
    // canTargetEmpty is set; otherwise it falls through to false.
    if (!grid.occupiedCells[selectedCellX][selectedCellY]) {
        // selected cell is unoccupied
        if (this.canTargetEmpty) {return true;} // selected cell is empty, and ability can target empty cells
    } else if (grid.characterGrid[selectedCellX][selectedCellY] != null && isValidTarget(grid.characterGrid[selectedCellX][selectedCellY]) && !isPathToTargetObstructed(grid.gridIndexToWorldPosition(character.posInGrid, Vector3.zero), grid.gridIndexToWorldPosition(grid.characterGrid[selectedCellX][selectedCellY].posInGrid, Vector3.zero), grid)) {
        // selected cell has a character in it, that can be targeted by ability
        targetCharacter = grid.characterGrid[selectedCellX][selectedCellY];
        return true;
    }
    return false;
    }
}
