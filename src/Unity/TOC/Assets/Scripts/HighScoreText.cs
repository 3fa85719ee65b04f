using TMPro;
using UnityEngine;

public class HighScoreText : MonoBehaviour
{
    private TextMeshProUGUI text;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        // The text set in the scene stays until a non-zero high score exists.
        if (PlayerStatus.high_score != 0) {
            text.text = "High Score: " + PlayerStatus.high_score.ToString();
        }
    }
}
