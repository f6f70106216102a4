/*
 * A tower shoots at the first listed enemy within tower_radius once its cooldown passes; each
 * level added by a goal shortens that cooldown and enlarges the tower.
 */
using UnityEngine;

public class Tower : MonoBehaviour
{
    public Spawner spawner;
    public GameObject bulletPrefab;
    public GameObject cannon;
    public AudioSource audioSource;

    private float cooldown = 0f;
    private int level;

    // Use this for initialization
    void Start()
    {
        this.cooldown = 0f;
        level = 0;
        UpdateScale();
    }

    // Update is called once per frame
    void Update()
    {
        this.cooldown += Time.deltaTime;

        // Example: cooldown 5, reduction 1, level 2 gives 3 seconds; the clamp keeps it between 1
        // and 10.
        float realCooldown = Mathf.Clamp(LevelLogic.Instance.config.tower_cooldown - LevelLogic.Instance.config.tower_cooldownReduction * level, 1, 10);

        GameObject enemyObject = null;
        // The counter keeps growing while no enemy is in range, so the tower fires at once when
        // one arrives.
        if(this.cooldown >= realCooldown)
        {
            foreach (GameObject enemy in spawner.activeEnemies)
            {
                float distance = Vector3.Distance(this.transform.position, enemy.transform.position);
                if (distance < LevelLogic.Instance.config.tower_radius)
                {
                    enemyObject = enemy;
                    break;
                }
            }
            if (enemyObject != null)
            {
                Shoot(enemyObject);
                // Removing the target stops later shots at an enemy that a bullet in flight
                // already hit.
                spawner.activeEnemies.Remove(enemyObject);
                cooldown = 0f;
            }
        }
    }

    private void Shoot(GameObject go)
    {
        Rigidbody rigidBody = GameObject.Instantiate(bulletPrefab).GetComponent<Rigidbody>();
        rigidBody.transform.position = cannon.transform.position;
        rigidBody.velocity = (go.transform.position - cannon.transform.position).normalized * LevelLogic.Instance.config.tower_bulletSpeed;
        audioSource.Play();
    }

    public void AddLevel()
    {
        level += 1;
        UpdateScale();
    }

    void UpdateScale()
    {
        // Scale grows by 0.2 per level: 0.2 at level 0, 0.6 at level 2.
        float newScale = 0.2f + (level * 0.2f);
        transform.localScale = new Vector3(newScale, newScale, newScale);
    }
}
