/*
 * Carries the player away on a disk. Touching its trigger hides and freezes the player, and the
 * disk flies toward endPosition. On arrival it shows the player again at startPos, with no gravity
 * and with the audio volume restored, then destroys itself. It sets PlayerStatus.leftUsed, so a
 * new disk is spawned when the round ends.
 */
using UnityEngine;

public class LeftDiskBehavior : MonoBehaviour
{
    private Rigidbody2D rb;
    private GameObject player;
    private AudioSource audio;
    private Animator ac;

    [SerializeField]
    private GameObject endPosition;
    [SerializeField]
    private float speed;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        player = GameObject.FindGameObjectWithTag("Player");
        ac = GetComponent<Animator>();
        audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the trigger sets IsFly, so before the player touches the disk it is not steered
        // toward endPosition.
        if (ac.GetBool("IsFly")) {
            rb.velocity = (endPosition.transform.position - transform.position).normalized * speed;
        }
        // Arrival uses a looser 0.3-unit radius than the jump scripts. The check runs on every
        // frame, whether or not the disk is flying.
        if (Vector2.Distance(transform.position, endPosition.transform.position) <= 0.3f) {
            ac.SetBool("IsFly", false);
            rb.velocity = Vector2.zero;
            player.GetComponent<PlayerBehavior>().onMap = true;
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            player.GetComponent<Rigidbody2D>().gravityScale = 0f;
            player.GetComponent<SpriteRenderer>().enabled = true;
            player.transform.position = player.GetComponent<PlayerBehavior>().startPos;
            // 0.3 is the same volume PlayerBehavior sets after a respawn, undoing the 1.0 it sets
            // for a fall.
            player.GetComponent<AudioSource>().volume = 0.3f;
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player") {
            ac.SetBool("IsFly", true);
            player.GetComponent<AudioSource>().Stop();
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            player.GetComponent<Rigidbody2D>().gravityScale=0f;
            player.GetComponent<SpriteRenderer>().enabled = false;
            rb.velocity = (endPosition.transform.position - transform.position).normalized * speed;
            audio.PlayOneShot(audio.clip);

            player.GetComponent<PlayerStatus>().leftUsed = true;
            // Moves the player's recorded cell to (-999, -999) during the ride;
            // PlayerBehavior.Update recomputes it on its next frame.
            player.GetComponent<PlayerBehavior>().playerCellPos = new Vector3Int(-999, -999, 0);
        }
    }
}
