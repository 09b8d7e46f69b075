/*
 * Forwards UI calls to the PlayerStats singleton to add, heal or remove health;
 * PlayerStats.Instance must exist when these run.
 */
using UnityEngine;

public class HealthBarHUDTester : MonoBehaviour
{

    public void AddHealth()
    {
        PlayerStats.Instance.AddHealth();
    }
    public void Heal(float health)
    {
        PlayerStats.Instance.Heal(health);
    }

    public void Hurt(float dmg)
    {
        PlayerStats.Instance.TakeDamage(dmg);
    }
}
