/*
 * Steps the body through waypoints 1 to 4 at a speed scaled by Time.deltaTime. It then halts and
 * turns itself off, which tells PlayerBehavior the jump has ended.
 */
using UnityEngine;

public class JumpRightDownBehavior : MonoBehaviour
{
    [SerializeField]
    private GameObject[] points;
    [SerializeField]
    private float speed;
    private Rigidbody2D rb;

    private int curr;
    // Start is called before the first frame update
    void Start()
    {
        curr = 1;
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        rb.velocity = (points[curr].transform.position - transform.position).normalized * speed *Time.deltaTime;
        if (Vector2.Distance(transform.position, points[curr].transform.position) <= 0.05f) {
            // Index 4 is the last target, so points needs at least five entries.
            if (curr >= 4) {
                rb.velocity = Vector2.zero;
                // Reset to 1 so the next time the script is enabled the jump starts from the first
                // target again.
                curr = 1;
                GetComponent<JumpRightDownBehavior>().enabled = false;
            }
            else {
                curr += 1;
            }
        }
    }
}
