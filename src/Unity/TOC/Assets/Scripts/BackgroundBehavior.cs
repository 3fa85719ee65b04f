using UnityEngine;
using UnityEngine.Tilemaps;

public class BackgroundBehavior : MonoBehaviour
{
    Rigidbody2D rb;

    [SerializeField] float speed;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Velocity is set once here and never changed again, so the speed is scaled by the first
        // frame's delta time.
        rb.velocity = Vector2.left * speed * Time.deltaTime;        
    }

}
