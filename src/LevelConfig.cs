/*
 * A ScriptableObject asset, created from the Config/Level menu, holding tuning values the game
 * scripts read through LevelLogic.Instance.config.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelConfig", menuName = "Config/Level", order = 1)]
public class LevelConfig : ScriptableObject
{
    public float car_maxSpeed;
    public float car_acceleration;
    public float car_turnSpeed;
    public float car_cameraMinDistance;
    public float car_cameraExtraDistance;
    public float car_flameExtraTurn;
    public float car_flameMinusMaxSpeed;
    public float car_flameRotateSpeed;

    public float game_time;
    public float game_health;

    public float enemy_speed;
    public float enemy_damage;

    public float spawner_cooldown;
    public int spawner_quantityStart;
    public int spawner_quantityEnd;
    /// <summary>
    /// Full width of the square around a spawner in which spawn positions are jittered.
    /// </summary>
    public int spawner_radius;

    public float tower_cooldown;
    public float tower_cooldownReduction;
    public float tower_radius;
    public float tower_bulletSpeed;

    public float goal_cooldown;
}
