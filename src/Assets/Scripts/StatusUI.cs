/*
 * Copies PlayerStatus statics to the HUD every frame: one active HealthUI object per remaining
 * life, the points, and the round label.
 */
using UnityEngine;
using TMPro;

public class StatusUI : MonoBehaviour
{
    int health;
    GameObject[] healthUIs;

    [SerializeField]
    private TextMeshProUGUI ptText;
    [SerializeField]
    private TextMeshProUGUI roundText;
    // Start is called before the first frame update
    void Start()
    {
        healthUIs = GameObject.FindGameObjectsWithTag("HealthUI");
    }

    // Update is called once per frame
    void Update()
    {
        health = PlayerStatus.health;
        for (int i = 0; i < healthUIs.Length; i += 1) {
            // With health 2 and three icons, indices 0 and 1 stay active and index 2 is hidden;
            // health 0 or below hides them all.
            if (i <= health - 1) {
                healthUIs[i].SetActive(true);
            }
            else {
                healthUIs[i].SetActive(false);
            }
        }

        ptText.text = PlayerStatus.points.ToString();

        roundText.text = "Round:" + PlayerStatus.roundNum.ToString();
    }
}
