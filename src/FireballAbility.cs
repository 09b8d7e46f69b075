/*
 * Launches a projectile instead of dealing damage at once. useAbilityOnCharacter spends a use,
 * starts the cooldown, locks the ability and hands itself to a FireballMovement; that object calls
 * finish on arrival, which applies the damage and unlocks. isPathToTargetObstructed walks the grid
 * cells along the straight line from user to target, so canUseAbility can reject blocked shots.
 */
using UnityEngine;

/// <summary>
/// Fireball is an ability used by a character that, when used on another character, 
/// adds an object with the FireballMovement logic to the game, which causes the fireball projectile 
/// to be propelled from the user to the target.
/// </summary>

public class FireballAbility : Ability
{

    public GameObject fireballPrefab;
    private Character targetCharacter;
    private GridThing grid;

    /// <summary>
    /// Defaults are 2 damage, range 6, cooldown 2, unlimited uses, enemies only. The grid is found
    /// by the Environment tag, so an object with that tag carrying a GridThing must exist when this
    /// is constructed.
    /// </summary>
    public FireballAbility(Character character) : base(character, 2, 0, 6, 2, -1, "Fireball", "Fireball", "FireballTrigger", canTargetEnemies:true) {
        this.fireballPrefab = character.levelManager.fireballPrefab;
        this.grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();
        this.activeSprite = character.levelManager.activeFireballSprite;
        this.inactiveSprite = character.levelManager.inactiveFireballSprite;

    }

    public FireballAbility(Character character, int damage, int range, int cooldown, int maxUses) : base(character, damage, 0, range, cooldown, maxUses, "Fireball", "Fireball", "FireballTrigger", canTargetEnemies:true) {
        this.fireballPrefab = character.levelManager.fireballPrefab;
        this.grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();
        this.activeSprite = character.levelManager.activeFireballSprite;
        this.inactiveSprite = character.levelManager.inactiveFireballSprite;
    }

    public override void useAbilityOnCharacter(Character target) {
        // The target is stored for finish. Unlike the base method, no damage is applied here.
        this.targetCharacter = target;
        this.locked = true;
        this.usesExpended += 1;
        this.cooldownProgress = 0;
    
        // The projectile starts at the user's projectileAnchor and flies toward the target's
        // anchor position as captured at this moment.
        GameObject fireball = GameObject.Instantiate(this.fireballPrefab, this.character.projectileAnchor.position, Quaternion.identity);
        fireball.GetComponent<FireballMovement>().Initialize(this, target.projectileAnchor.position);
        this.locked = true;
    }

    public override bool isValidTarget(Character targetCharacter) {
        if (!base.isValidTarget(targetCharacter)) { return false;  }
        return true; 
    }


    void Start()
    {
        
    }

    void Update()
    {

    }
    
    public override bool isPathToTargetObstructed(Vector3 start, Vector3 end, GridThing grid) {

        // currentPoint moves along the start-to-end segment one cell boundary at a time. For the
        // current cell it finds the next x edge and z edge, each half a cell from the cell's point
        // in the direction of travel, takes whichever the segment reaches first, and steps 1% past
        // it to land inside the next cell.
        Vector3 difference = end - start;
        Vector2 startIndex = grid.worldPositionToGridIndex(start);
        Vector2 endIndex = grid.worldPositionToGridIndex(end);
        Vector3 currentPoint = start;
        float xFacing = Mathf.Sign(difference.x) * (grid.cell_size / 2);
        float zFacing = Mathf.Sign(difference.z) * (grid.cell_size / 2);

        bool first = true;

        while (!startIndex.Equals(endIndex)) {
        // The first cell is the shooter's own and is skipped. Lava cells do not block, but any
        // other occupied cell does. The target's cell is never checked, because the loop stops on
        // reaching it.
        if (!first && (grid.isThisCellOccupied(startIndex) && !grid.isCellOccupiedByLava(startIndex))) {
            return true;
        } 
        first = false;

        Vector3 gridPoint = grid.gridIndexToWorldPosition(startIndex, Vector3.zero);
        float newX = gridPoint.x + xFacing;
        float newZ = gridPoint.z + zFacing;
        float xDiff = Mathf.Abs(newX - currentPoint.x);
        float zDiff = Mathf.Abs(newZ - currentPoint.z);
        // When difference.x is zero, this gives infinity or NaN, the comparison fails, and the z
        // step is taken, so straight shots along z still advance.
        float xScale = Mathf.Abs(xDiff / difference.x);
        float zScale = Mathf.Abs(zDiff / difference.z);
        
        if (xScale < zScale) {
            // Example: cell size 1, cell point (0,0), difference (3,1): the scales are 0.5/3 and
            // 0.5/1, so the x step wins and currentPoint moves to about (0.505, 0.168).
            currentPoint += difference * 1.01f * xScale;
        } else {
            currentPoint += difference * 1.01f * zScale;
        }
        
        startIndex = grid.worldPositionToGridIndex(currentPoint);
        }
        
 
        return false;
        

    }

    /// <summary>
    /// Called when the projectile arrives. Damage is applied without clamping, and clearing locked
    /// makes isLocked report false again.
    /// </summary>
    public override void finish() {
        this.targetCharacter.health -= this.damage;
        this.targetCharacter.updateState();
        this.locked = false;
    }
}
