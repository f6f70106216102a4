/*
 * A pickup that reappears goal_cooldown seconds after being collected; touching it while shown
 * upgrades the linked tower and shows a notice.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public Tower tower;
    public GameObject visual;
    public AudioSource audioSource;

    private float cooldown;

    // Use this for initialization
    void Start()
    {
        // Starting 5 seconds short of the cooldown makes the first pickup appear 5 seconds after
        // start.
        cooldown = LevelLogic.Instance.config.goal_cooldown - 5;
        visual.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(!visual.activeSelf)
        {
            cooldown += Time.deltaTime;
            if (cooldown >= LevelLogic.Instance.config.goal_cooldown)
            {
                visual.SetActive(true);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (visual.activeSelf && other.tag == "Player")
        {
            cooldown = 0f;
            audioSource.Play();
            visual.SetActive(false);
            tower.AddLevel();
            LevelLogic.Instance.ShowTowerUpgradedText();
        }
    }
}
