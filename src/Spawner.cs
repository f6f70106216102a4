/*
 * After a random first delay, spawns a wave every spawner_cooldown seconds, its size growing from
 * spawner_quantityStart to spawner_quantityEnd as level time advances. Enemies are tracked in
 * activeEnemies, which towers read and which enemies and towers remove from.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
    public GameObject enemyPrefab;
    [HideInInspector]
    public List<GameObject> activeEnemies;

    private float cooldown = 0f;
    private float distance;

    // Use this for initialization
    void Start()
    {
        // The first wave comes 5 to 10 seconds after start, since the counter begins that far
        // below the cooldown.
        this.cooldown = LevelLogic.Instance.config.spawner_cooldown - (5 + UnityEngine.Random.value * 5);
        this.distance = this.transform.position.magnitude;
        activeEnemies = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        cooldown += Time.deltaTime;
        if (cooldown >= LevelLogic.Instance.config.spawner_cooldown)
        {
            cooldown = 0f;
            float levelProgression = LevelLogic.Instance.time / LevelLogic.Instance.config.game_time;
            // Example: start 2, end 6, halfway through game_time gives 4; Lerp clamps progression,
            // so past game_time it stays 6.
            int quantity = Mathf.RoundToInt(Mathf.Lerp(LevelLogic.Instance.config.spawner_quantityStart, LevelLogic.Instance.config.spawner_quantityEnd, levelProgression));
            for(int i =0; i < quantity; i++)
            {
                SpawnEnemy();
            }
        }
    }

    private void SpawnEnemy()
    {
        Enemy enemyScript = GameObject.Instantiate(enemyPrefab).GetComponent<Enemy>();
        float randomX = (UnityEngine.Random.value - 0.5f) * LevelLogic.Instance.config.spawner_radius;
        float randomZ = (UnityEngine.Random.value - 0.5f) * LevelLogic.Instance.config.spawner_radius;
        Vector3 position = transform.position + new Vector3(randomX, 0, randomZ);
        // The jittered point is pushed back onto a ring at the spawner's distance from the origin,
        // give or take up to 7.5 units.
        Vector2 randomPosition = new Vector2(position.x, position.z).normalized * (this.distance + (UnityEngine.Random.value - 0.5f) * 15);
        position.x = randomPosition.x;
        position.z = randomPosition.y;
        enemyScript.gameObject.transform.position = position;
        enemyScript.spawner = this;
        activeEnemies.Add(enemyScript.gameObject);
    }
}
