/*
 * An enemy moves toward the origin, and on touching a bullet, the player, a flame or the castle it
 * explodes, leaves its spawner's list and is destroyed; castle hits lower the level's health.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Rigidbody rigidBody;
    public GameObject explodePrefab;
    [HideInInspector]
    public Spawner spawner;

    void Start()
    {
        // The direction toward the world origin is used, flattened to the ground plane and
        // normalized, then scaled to enemy_speed.
        Vector3 velocity = Vector3.zero - transform.position;
        velocity.y = 0;
        velocity.Normalize();
        rigidBody.velocity = velocity * LevelLogic.Instance.config.enemy_speed;
        transform.forward = velocity;
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Bullet")
        {
            Kill();
            Destroy(other.gameObject);
        }
        else if(other.tag == "Player" || other.tag == "Flame")
        {
            Kill();
        }
        else if(other.tag == "Castle")
        {
            Kill();
            LevelLogic.Instance.health -= LevelLogic.Instance.config.enemy_damage;
        }
    }

    private void Kill()
    {
        GameObject explode = Instantiate(explodePrefab);
        explode.transform.position = transform.position;
        // Leaving activeEnemies keeps towers from targeting a destroyed object; if a tower already
        // removed it when shooting, Remove just returns false.
        spawner.activeEnemies.Remove(this.gameObject);
        Destroy(this.gameObject);
    }
}
