/*
 * Checks the level's behaviour end to end through the stepped scene: driving, the flamethrower,
 * the camera, enemy waves and deaths, the tower's fire, the pickup, and winning or losing. xUnit
 * creates the class anew for each test, so each test gets a new Level from the field initializer,
 * and Level clears the shared scene. Run holds keys for a time at the 0.02 s frame, and Until
 * steps until a condition holds or 60 s pass. The assertions read script fields, object counts by
 * name, and the car's heading and speed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the one scene, run one at a time.
public class LevelTests
{
    private const float Frame = 0.02f;
    private Level level = new Level();
    /// <summary>
    /// Read through the current level, so it follows the reassignment in the last test.
    /// </summary>
    private LevelConfig config => level.logic.config;
    private Transform car => level.car.transform;

    private void Run(float seconds, params KeyCode[] keys)
    {
        Input.held = new HashSet<KeyCode>(keys);
        for (int frame = 0; frame < Math.Round(seconds / Frame); frame++) Scene.Step(Frame);
    }

    private float Until(Func<bool> done)
    {
        float seconds = 0;
        // Returns the seconds stepped, a multiple of Frame, or about 60 if the condition never
        // held.
        for (; !done() && seconds < 60; seconds += Frame) Scene.Step(Frame);
        return seconds;
    }

    private static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");
    /// <summary>
    /// Copies keep the template's name, so this counts spawned enemies, bullets or explosions; the
    /// templates themselves are out of the scene.
    /// </summary>
    private int Count(string name) => Scene.objects.Count(o => o.name == name);
    private float Speed => level.car.rigidBody.velocity.magnitude;
    /// <summary>
    /// Degrees from +z toward +x: 0 when facing +z, 90 when facing +x.
    /// </summary>
    private float Heading => (float)(Math.Atan2(car.forward.x, car.forward.z) * 180 / Math.PI);

    [Fact]
    public void DrivingAcceleratesToTheCapBacksUpAndTurns()
    {
        Run(0.5f, KeyCode.W);
        // 25 frames of W from rest give a velocity straight ahead of car_acceleration x 0.5.
        Near(new Vector3(0, 0, config.car_acceleration * 0.5f), level.car.rigidBody.velocity);
        Run(3, KeyCode.UpArrow);
        // UpArrow drives like W, and after 3 s the speed sits at the cap.
        Assert.Equal(config.car_maxSpeed, Speed, 3);
        Run(0.5f, KeyCode.W, KeyCode.S);
        // Holding W and S together keeps the speed at the cap.
        Assert.Equal(config.car_maxSpeed, Speed, 3);
        Run(0.3f, KeyCode.A);
        // A turns the heading negative, at car_turnSpeed degrees per second.
        Assert.Equal(-config.car_turnSpeed * 0.3f, Heading, 1);
        Near(car.forward, level.car.rigidBody.velocity.normalized);
        Run(4, KeyCode.S);
        // After 4 s of S the car moves backward along its own facing.
        Near(car.forward, (level.car.rigidBody.velocity * -1).normalized);
        Run(0.3f, KeyCode.D);
        // D, while the car still rolls backward, moves the heading further negative, the same way
        // A did going forward.
        Assert.Equal(-config.car_turnSpeed * 0.6f, Heading, 1);
    }

    [Fact]
    public void FlamethrowerSpinsLowersTheCapTurnsFasterAndBurnsEnemies()
    {
        Run(3, KeyCode.W, KeyCode.Space);
        Assert.True(level.car.flamethrower.activeSelf);
        // Space keeps the flamethrower on, and the speed cap falls by car_flameMinusMaxSpeed.
        Assert.Equal(config.car_maxSpeed - config.car_flameMinusMaxSpeed, Speed, 3);
        Run(0.3f, KeyCode.D, KeyCode.Space);
        // Heading starts at 0 in each test, so D with Space gives (turnSpeed + flameExtraTurn) x
        // 0.3 degrees to the positive side.
        Assert.Equal((config.car_turnSpeed + config.car_flameExtraTurn) * 0.3f, Heading, 1);
        // The flame's own facing has turned more than about 8 degrees away from +z.
        Assert.True(level.car.flamethrower.transform.forward.z < 0.99f);
        Until(() => Count("Enemy") > 0);
        GameObject enemy = level.spawner.activeEnemies[0];
        // Mirrors the second enemy through the origin, far from the first, so only the first can
        // be caught.
        level.spawner.activeEnemies[1].transform.position *= -1;
        // The flame sits 3 ahead of the car, so this puts the flame's centre on the enemy, and
        // radius 2 plus 0.5 covers the overlap.
        car.position = enemy.transform.position - car.forward * 3;
        Run(0.1f, KeyCode.Space);
        Assert.DoesNotContain(enemy, Scene.objects);
        Assert.Equal(1, Count("Explosion"));
    }

    [Fact]
    public void CameraBacksOffWithSpeedAndFollowsTheCar()
    {
        Transform camera = level.cameraLogic.transform, placeHolder = level.car.camPlaceHolder.transform;
        Run(0.1f);
        // At rest, the anchor's offset from the car is set to the minimum camera distance.
        Assert.Equal(config.car_cameraMinDistance, placeHolder.localPosition.magnitude, 3);
        Run(3, KeyCode.W);
        Assert.Equal(config.car_cameraMinDistance + config.car_cameraExtraDistance, placeHolder.localPosition.magnitude, 3);
        Assert.True(Vector3.Distance(camera.position, placeHolder.position) < 3);
        // The camera looks at the car to within about 0.05 of its direction.
        Assert.True(Vector3.Distance(camera.forward, (car.position - camera.position).normalized) < 0.05f);
    }

    [Fact]
    public void WavesComeOnTheRingAndGrowOverTheLevel()
    {
        // The tower is switched off so it can't shoot the wave before it is counted.
        level.tower.gameObject.SetActive(false);
        // The first wave arrives between 5 and 10 seconds in.
        Assert.InRange(Until(() => Count("Enemy") > 0), 5, 10 + Frame);
        Assert.Equal(config.spawner_quantityStart, Count("Enemy"));
        // Enemies appear 52.5 to 67.5 units from the castle at the origin.
        Assert.All(level.spawner.activeEnemies, e => Assert.InRange(e.transform.position.magnitude, 60 - 7.5f, 60 + 7.5f));
        // With LevelLogic off, its Update stops, so the level neither ends nor moves time on from
        // game_time, and the next wave is sized for the level's end.
        level.logic.gameObject.SetActive(false);
        level.logic.time = config.game_time;
        Assert.Equal(config.spawner_cooldown, Until(() => Count("Enemy") > config.spawner_quantityStart), 1);
        // That wave adds spawner_quantityEnd enemies while the first wave is still alive.
        Assert.Equal(config.spawner_quantityStart + config.spawner_quantityEnd, Count("Enemy"));
    }

    [Fact]
    public void EnemiesMarchOnTheCastleAndDieOnIt()
    {
        Until(() => Count("Enemy") > 0);
        GameObject enemy = level.spawner.activeEnemies[0];
        Vector3 start = enemy.transform.position;
        Run(1);
        // In 1 s an enemy travels enemy_speed, and its distance from the origin falls by the same
        // amount, so it heads straight at the castle.
        Assert.Equal(config.enemy_speed, Vector3.Distance(start, enemy.transform.position), 0.01);
        Assert.Equal(start.magnitude - config.enemy_speed, enemy.transform.position.magnitude, 0.01);
        // At 3 from the origin, the enemy (radius 0.5) overlaps the castle (radius 3), since 3 <
        // 3.5.
        enemy.transform.position = new Vector3(0, 0, 3);
        Run(0.1f);
        Assert.DoesNotContain(enemy, level.spawner.activeEnemies);
        Assert.Equal(1, Count("Explosion"));
        Assert.Equal(config.game_health - config.enemy_damage, level.logic.health);
        enemy = level.spawner.activeEnemies[0];
        car.position = enemy.transform.position;
        // Colliding with the car also explodes an enemy, but it costs no health.
        Run(0.1f);
        Assert.Equal(2, Count("Explosion"));
        Assert.Equal(config.game_health - config.enemy_damage, level.logic.health);
    }

    [Fact]
    public void TowerShootsEnemiesInRangeOnly()
    {
        Until(() => Count("Enemy") > 0);
        Run(1);
        // Enemies just spawned about 60 out are beyond the tower's reach, so no bullet exists yet.
        Assert.Equal(0, Count("Bullet"));
        GameObject enemy = level.spawner.activeEnemies[0];
        // Places the enemy 10 units inside tower_radius, straight along +z from the tower.
        enemy.transform.position = level.tower.transform.position + new Vector3(0, 0, config.tower_radius - 10);
        Run(1);
        Assert.True(level.tower.audioSource.isPlaying);
        Assert.DoesNotContain(enemy, Scene.objects);
        Assert.Equal(1, Count("Explosion"));
    }

    [Fact]
    public void PickupUpgradesTheTowerWhenShown()
    {
        // After 4.9 s of play the pickup is still hidden, so touching it neither hides it nor
        // plays a sound.
        Run(4.8f);
        car.position = level.goal.transform.position;
        Run(0.1f);
        Assert.False(level.goal.visual.activeSelf);
        Assert.False(level.goal.audioSource.isPlaying);
        // Moving away ends the contact; triggers fire only on a new touch, so the car must leave
        // before it can enter again.
        car.position = new Vector3(0, 0, -12);
        Run(0.2f);
        // By 5.1 s the pickup is shown.
        Assert.True(level.goal.visual.activeSelf);
        car.position = level.goal.transform.position;
        Run(0.1f);
        Assert.True(level.goal.audioSource.isPlaying);
        Assert.False(level.goal.visual.activeSelf);
        // Taking the pickup sets the tower's scale to 0.4.
        Assert.Equal(0.4f, level.tower.transform.localScale.x, 3);
        Assert.True(level.logic.towerUpgradedText.activeSelf);
        // The pickup stays hidden through its cooldown, and the notice, which shows for 2 s, is
        // gone.
        Run(config.goal_cooldown - 0.2f);
        Assert.False(level.goal.visual.activeSelf);
        Assert.False(level.logic.towerUpgradedText.activeSelf);
        Run(0.2f);
        Assert.True(level.goal.visual.activeSelf);
    }

    [Fact]
    public void LevelIsLostWithoutHealthAndWonAtGameTime()
    {
        Run(1);
        level.logic.health = 0;
        Run(0.1f);
        Assert.True(level.logic.lostText.activeSelf);
        // Ending set the time scale to 0, so level time no longer advances.
        float time = level.logic.time;
        Run(1);
        Assert.Equal(time, level.logic.time);
        // A new Level clears the scene and resets the time scale to 1.
        level = new Level();
        Run(1);
        // Reaching game_time with health left wins the level.
        level.logic.time = config.game_time;
        Run(0.1f);
        Assert.True(level.logic.wonText.activeSelf);
        Assert.False(level.logic.lostText.activeSelf);
    }
}
