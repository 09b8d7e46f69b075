using UnityEngine;

/// <summary>
/// This class is contains the logic used to create movement
/// for the fireball ability described in FireballAbility.
/// </summary>
public class FireballMovement : MonoBehaviour
{
    public float speed = 1f;
    public float startingSpeed = 0.1f;
    public float max_speed;
    protected float secondsSinceLaunch;
    private Vector3 targetInGrid; 
    private Vector3 targetInWorldspace;
    private GridThing grid;
    private Ability callback;
    public GameObject explosionPrefab;

    private float startingDistance;

    // Start is called before the first frame update
    void Start()
    {
      // Overrides any inspector value for the speed cap.
      this.max_speed = 20f;
      grid = GameObject.FindWithTag("Environment").GetComponent<GridThing>();
      startingDistance = Vector3.Distance(targetInWorldspace, this.transform.position);
    }

    /// <summary>
    /// Must be called right after Instantiate, because Start reads the target before the first
    /// Update.
    /// </summary>
    public void Initialize(Ability callback, Vector3 target) {
      this.callback = callback;
      this.targetInWorldspace = target;
    }

    // Update is called once per frame
    void Update()
    {
        this.speed = getSpeed();
        this.transform.position = Vector3.MoveTowards(this.transform.position, targetInWorldspace, speed * Time.deltaTime);

        // MoveTowards never overshoots, so the 0.01 threshold is always reached. finish() runs
        // before the explosion is spawned.
        if (Vector3.Distance(this.transform.position, targetInWorldspace) < 0.01) {
            callback.finish();
            GameObject.Instantiate(this.explosionPrefab, this.transform.position, Quaternion.identity);
            this.GetComponent<TrailRenderer>().Clear();
            Destroy(this.GetComponent<TrailRenderer>());
            Destroy(this.gameObject);
        }
    }
    
    private float getSpeed() {

      this.secondsSinceLaunch += Time.deltaTime;

      // Speed is 2 raised to the seconds since launch, capped at 20. That gives 1 at launch, 2
      // after one second, 16 after four, and the cap from about 4.32 seconds.
      return Mathf.Min(Mathf.Pow(2, this.secondsSinceLaunch), max_speed);
    }
}
