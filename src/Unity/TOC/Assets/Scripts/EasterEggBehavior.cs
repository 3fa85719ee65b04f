/*
 * On start, with a 30% roll and only if the Player's PlayerStatus has not yet set qbertAppeared,
 * shows the orig or drip sprite with equal odds and sets that flag; otherwise hides its sprite
 * renderer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EasterEggBehavior : MonoBehaviour
{
    SpriteRenderer sr;

    [SerializeField] Sprite orig;
    [SerializeField] Sprite drip;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        float ran = UnityEngine.Random.Range(0f, 1f);
        print(ran);
        if (ran < 0.3f && !GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStatus>().qbertAppeared) {
            if (UnityEngine.Random.Range(0f,1f) < 0.5) {
                sr.sprite = orig;
            }
            else { 
                sr.sprite = drip;
            }
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStatus>().qbertAppeared = true;
        }
        else {
            sr.enabled = false;
        }
    }
}
