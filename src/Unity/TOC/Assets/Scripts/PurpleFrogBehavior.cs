/*
 * Moves one purple frog down the diagonal grid. A self-restarting coroutine waits, plays a jump
 * sound, hops down-left or down-right at random, then refreshes frogCellPos from its child marker
 * so DamageBehavior can match it against the player's cell. Leaving the Map trigger turns on
 * gravity so it falls, and leaving the Background trigger destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class PurpleFrogBehavior : MonoBehaviour
{
    GameObject player;
    public Vector3Int frogCellPos;

    Rigidbody2D rb;
    SpriteRenderer sr;
    AudioSource aSource;
    Tilemap tilemap;

    GameObject location;
    [SerializeField] AudioClip frogJumpSound;
    Animator ac;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        tilemap = GameObject.FindGameObjectWithTag("Map").GetComponent<Tilemap>();
        aSource = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        ac = GetComponent<Animator>();

        location = transform.GetChild(0).gameObject;
        frogCellPos = tilemap.WorldToCell(new Vector3(
            location.transform.position.x,
            location.transform.position.y
        ));

        StartCoroutine("move");
    }

    IEnumerator move()
    {
        // Each cycle is 1.2 s idle plus the 0.3 s mid-hop pause, so hops land about 1.5 s apart.
        yield return new WaitForSeconds(1.2f);

        aSource.PlayOneShot(frogJumpSound);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            ac.SetBool("isJump", true);
            sr.flipX = false;
            // The hop is split around the animation pause: 0.75 sideways and 0.3 down, then 1 more
            // down, a 1.3-unit drop in total.
            transform.position += Vector3.left * .75f + Vector3.down * .3f; //will cause problems on the bottom of the screen
            yield return new WaitForSeconds(.3f);
            ac.SetBool("isJump", false);
            transform.position += Vector3.down;
        }
        else
        {
            ac.SetBool("isJump", true);
            sr.flipX = true;
            transform.position += Vector3.right * .75f + Vector3.down * .3f; //will cause problems on the bottom of the screen
            yield return new WaitForSeconds(.3f);
            ac.SetBool("isJump", false);
            transform.position += Vector3.down;
        }
        // Updated only after landing, so for the whole jump the frog still counts as on its old
        // cell.
        frogCellPos = tilemap.WorldToCell(new Vector3(
            location.transform.position.x,
            location.transform.position.y
        ));
        StartCoroutine("move");
    }

    /// <summary>
    /// Gravity alone makes it fall off the map; the coroutine keeps hopping until the Background
    /// exit destroys the object.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Map") {
            rb.gravityScale = 1f;
        }
        if (collision.gameObject.tag == "Background")
        {
            Destroy(gameObject);
        }
    }
}
