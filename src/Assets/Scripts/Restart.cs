/*
 * On any key or a left mouse click, keeps the higher of the saved high score and the last points.
 * It then resets health to 3, points to 0 and round to 1, and loads the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using TMPro;

public class Restart : MonoBehaviour
{
    // Update is called once per frame

    void Update()
    {
        if (Keyboard.current.anyKey.wasPressedThisFrame || Mouse.current.leftButton.wasPressedThisFrame) {
            PlayerStatus.high_score = Mathf.Max(PlayerStatus.high_score, PlayerStatus.points);
            PlayerStatus.health = 3;
            PlayerStatus.points = 0;
            PlayerStatus.roundNum = 1;
            SceneManager.LoadScene("MenuScene");
        }
    }
}
