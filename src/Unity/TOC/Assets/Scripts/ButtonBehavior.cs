/*
 * UI button handlers that play the click sound and reset the shared static PlayerStatus values to
 * 3 health, 0 points and round 1 before loading a scene or quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonBehavior : MonoBehaviour
{
    [SerializeField] AudioClip buttonSound;
    public void startGame()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        PlayerStatus.health = 3;
        PlayerStatus.points = 0;
        PlayerStatus.roundNum = 1;
        SceneManager.LoadScene("SampleScene");
    }

    public void endGame()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        PlayerStatus.health = 3;
        PlayerStatus.points = 0;
        PlayerStatus.roundNum = 1;
        Application.Quit();
    }

    public void goMenu()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonSound);
        // The high score is taken before points are reset, or this run's points would be lost;
        // e.g. a high score of 40 and 55 points gives 55.
        PlayerStatus.high_score = Mathf.Max(PlayerStatus.high_score, PlayerStatus.points);
        PlayerStatus.health = 3;
        PlayerStatus.points = 0;
        PlayerStatus.roundNum = 1;
        SceneManager.LoadScene("MenuScene");
    }
}
