using UnityEngine;

/// <summary>
/// PushAbility is an ability used by the generic Enemy character, that pushes a target character,
/// dealing damage if it crashes into anything; walls, lava, or other characters.
/// </summary>
public class PushAbility : Ability
{
    protected int pushAmount;
    protected int pushDamage;
    public Character targetCharacter;
    protected Character collisionCharacter;
    protected bool isPushIntoLava;
    protected bool isPushIntoWall;
    protected bool isPushIntoCharacter;
    protected GridThing grid;
    protected MovementController movementController;



    /// <summary>
    /// Range 1, no cooldown, and unlimited uses. It can target enemies and allies.
    /// </summary>
    public PushAbility(Character character, int pushAmount, int pushDamage, string abilityAnimationName) : base(
    character, 
    0, 
    0, 
    1, 
    -1, 
    -1, 
    "Push", 
    abilityAnimationName, 
    "PushTrigger", 
    canTargetEnemies: true, 
    canTargetAllies: true) {
        this.activeSprite = character.levelManager.activePushSprite;
        this.inactiveSprite = character.levelManager.inactivePushSprite;
        this.pushAmount = pushAmount;
        this.pushDamage = pushDamage;
        this.grid = character.grid;
        this.movementController = character.movementController;
    }

    public override void useAbilityOnCharacter(Character target)
    {
        this.targetCharacter = target;
        // The base call deals nothing here but counts the use and restarts the cooldown. Push
        // damage comes later in finish().
        base.useAbilityOnCharacter(target);
        // At range 1 this is a unit cardinal vector from the user to the target.
        Vector2 direction = target.posInGrid - this.character.posInGrid;

        this.doPush(target, pushAmount, direction);
    }

    public bool doPush(Character target, int pushAmount, Vector2 direction) {
        // normalize direction to proper unit
        direction = Vector3.Normalize(direction);
        Vector2 origin = target.posInGrid;
        Vector2 currentCell = target.posInGrid;
            
        // Moves up to pushAmount cells, with origin tracking the last cell reached. For example,
        // pushAmount 2 from (3,3) along +x with a wall at (5,3) stops at (4,3) and flags a wall.
        for (int i = 0; i < pushAmount; i++) {
            currentCell = currentCell + direction; 
            // Leaving the grid counts as hitting a wall.
            if (!this.grid.isCellInBounds(currentCell)) {
                this.isPushIntoWall = true;
                break;
            } else if (this.grid.isThisCellOccupied(currentCell)) {
                if (this.grid.isCellOccupiedByCharacter(currentCell)) {
                    this.isPushIntoCharacter = true;
                    this.collisionCharacter = this.grid.characterGrid[(int)currentCell.x][(int)currentCell.y];
                    // move stops, target collides with another character
                    break;
                } else if (this.grid.isCellOccupiedByLava(currentCell)) {
                    this.isPushIntoLava = true;
                    // Unlike walls and characters, lava takes the target onto the lava cell
                    // itself.
                    origin = currentCell;
                    break;
                } else {
                    this.isPushIntoWall = true;
                // cell is occupied by something else,
                // which counts as a wall

                break;}
            }
            origin = currentCell;
        }
        // calculate world position of push destination, 
        // offset by half a cell in the push direction to reach the barrier
        Vector3 pushPosition = this.grid.gridIndexToWorldPosition(origin, target.gameObject.transform.position);
        Vector3 outPosition = this.grid.gridIndexToWorldPosition(origin, target.gameObject.transform.position);
        Vector2 moveSizeToBarrier = direction * (grid.cell_size / 2);
        pushPosition += new Vector3(moveSizeToBarrier.x, 0, moveSizeToBarrier.y);
        

        target.gameObject.GetComponent<MovementController>().handlePush(this, pushPosition, outPosition);

        // The flags stay set until finish() clears them, so finish must run once per push. Returns
        // true if anything was hit.
        return this.isPushIntoLava || this.isPushIntoWall || this.isPushIntoCharacter;
    }

    /// <summary>
    /// Called after the push movement ends. A character collision damages both characters, lava
    /// kills the target, and a wall damages only the target. The flags are then cleared for the
    /// next use.
    /// </summary>
    public override void finish() {
        if (this.isPushIntoCharacter) {
            this.targetCharacter.health -= this.pushDamage;
            this.collisionCharacter.health -= this.pushDamage;
            this.targetCharacter.updateState();
            this.collisionCharacter.updateState();
        } else if (this.isPushIntoLava) {
            //collide with lava, pushed character is dead
            this.targetCharacter.startLavaDeath();
        } else if (this.isPushIntoWall) {
            this.targetCharacter.health -= this.pushDamage;
            this.targetCharacter.updateState();
        }
        this.isPushIntoLava = false;
        this.isPushIntoWall = false;
        this.isPushIntoCharacter = false;
    }
}
