using UnityEngine;

public class MenuBackgroundBehavior : MonoBehaviour
{
    Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Speed 15 is scaled by the first frame's delta time and set only once.
        rb.velocity = Vector2.left * 15 * Time.deltaTime;
    }
}
