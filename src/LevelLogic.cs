/*
 * Keeps the level's health and elapsed time, decides loss or win each frame, and briefly shows the
 * tower-upgrade notice. Start loads health from config and hides all three texts. Ending the level
 * shows a text and sets the time scale to 0, which stops time for every script.
 */
using UnityEngine;

public class LevelLogic : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently created LevelLogic.
    /// </summary>
    public static LevelLogic Instance;

    public LevelConfig config;
    public GameObject wonText;
    public GameObject lostText;
    public GameObject towerUpgradedText;
    [HideInInspector]
    public float health;
    [HideInInspector]
    public float time;

    private float towerUpgradedTextTime;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        health = config.game_health;
        time = 0f;
        wonText.SetActive(false);
        lostText.SetActive(false);
        towerUpgradedText.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Elapsed level time; it stands still once the level has ended.
        time += Time.deltaTime;
        // The countdown runs in scaled time and keeps going below zero.
        towerUpgradedTextTime -= Time.deltaTime;
        if (towerUpgradedTextTime <= 0)
        {
            towerUpgradedText.SetActive(false);
        }

        // Health is checked first, so a frame that both empties health and reaches game time
        // counts as a loss.
        if (health <= 0)
        {
            EndLevel(lostText);
        }
        else if (time >= config.game_time)
        {
            EndLevel(wonText);
        }
    }

    public void ShowTowerUpgradedText()
    {
        towerUpgradedText.SetActive(true);
        // A second call restarts the 2 s of scaled time rather than adding to it.
        towerUpgradedTextTime = 2f;
    }

    private void EndLevel(GameObject text)
    {
        text.SetActive(true);
        // Later frames still meet the same check and call this again, which only repeats the same
        // settings.
        Time.timeScale = 0;
    }
}
