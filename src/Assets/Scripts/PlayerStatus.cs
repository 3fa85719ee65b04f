/*
 * Keeps health, points, high score and round in static fields that StatusUI, TilePlacer and
 * Restart share. Each frame it checks for game over and for the score that ends a level. At that
 * score it adds a bonus, clears enemies and plays the win sound. When the sound has finished, it
 * raises the round, reverts the tiles, moves the player to startPos and spawns again any disk that
 * was used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerStatus : MonoBehaviour
{
    public static int health;
    public static int points;
    public static int high_score;
    public static int roundNum;
    
    public static bool levelComplete;
    [SerializeField]
    private GameObject box;

    [SerializeField]
    private AudioClip winSound;

    [SerializeField]
    private GameObject leftDisk, rightDisk;

    public bool qbertAppeared = false;

    public bool leftUsed = false, rightUsed = false;

    private AudioSource aSource;
    // Start is called before the first frame update
    void Start()
    {
        aSource = GetComponent<AudioSource>();
        health = 3;
        points = 0;
        roundNum = 1;
        qbertAppeared = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (health <= 0) {
            StartCoroutine("LoadGameOver");
        }
        // Example: 28 tiles at 25 points each give 700, and 700 % 1700 == 700. The 1000 bonus
        // makes 1700, which no longer matches, so the next level ends at 2400.
        if (points % 1700 == 700) {
            points = points + 1000;
            levelComplete=true;
            PlayerBehavior.DeleteEnemies();
            aSource.PlayOneShot(winSound);
        }
        // Waiting for the win sound to stop delays the reset until the clip has played.
        if (levelComplete && !aSource.isPlaying) {
            levelComplete=false;
            roundNum++;
            GameObject.FindGameObjectWithTag("Map").GetComponent<TilePlacer>().revert();
            transform.position = GetComponent<PlayerBehavior>().startPos;
            if (leftUsed) {
                leftUsed = false;
                Instantiate(leftDisk, new Vector3(-3.9f, -1f, 1f), Quaternion.identity);
            }
            if (rightUsed) {
                rightUsed = false;
                Instantiate(rightDisk, new Vector3(3.8f, -1f, 1f), Quaternion.identity);
            }
        }
        
    }

    /// <summary>
    /// Freezes input, shows the box sprite, then loads the game-over scene after 2 seconds.
    /// </summary>
    IEnumerator LoadGameOver() {
        GetComponent<PlayerBehavior>().onMap = false;
        box.GetComponent<SpriteRenderer>().enabled = true;
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("GameOverScene");
    }
}
