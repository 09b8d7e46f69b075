using UnityEngine;

/// <summary>
/// The player's health and its maximum, driven by HealthBarHUDTester. Instance is the PlayerStats
/// in the scene.
/// </summary>
public class PlayerStats : MonoBehaviour
{
    public static PlayerStats Instance;

    public float health = 3;
    public float maxHealth = 3;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Raises the maximum by one heart; health itself is unchanged.
    /// </summary>
    public void AddHealth()
    {
        maxHealth += 1;
    }

    /// <summary>
    /// Health rises by the amount, up to the maximum.
    /// </summary>
    public void Heal(float health)
    {
        this.health = Mathf.Min(this.health + health, maxHealth);
    }

    /// <summary>
    /// Health falls by the amount, not below zero.
    /// </summary>
    public void TakeDamage(float dmg)
    {
        health = Mathf.Max(health - dmg, 0);
    }
}
