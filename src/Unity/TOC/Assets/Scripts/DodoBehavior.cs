/*
 * Moves one Dodo down the diagonal grid with random left or right hops about 1.5 s apart, passing
 * each landing cell to the map's TilePlacer.revertTile. From the sixth hop onward it gets gravity
 * and falls, as it also does on leaving the Map trigger. DamageBehavior reads dodoCellPos and
 * calls destroyDodo when it matches the player's cell, which plays a death sound and removes the
 * object 0.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class DodoBehavior : MonoBehaviour
{
    GameObject player;
    Rigidbody2D rb;
    public static Vector3 currPos;
    public Vector3Int dodoCellPos;

    SpriteRenderer sr;
    Tilemap tilemap;
    TilePlacer tp;

    GameObject dodoLoc;
    [SerializeField] AudioClip dodoJumpSound;
    [SerializeField] AudioClip dodoDeathSound;
    AudioSource aSource;
    Animator ac;

    int stepsTaken;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        tilemap = GameObject.FindGameObjectWithTag("Map").GetComponent<Tilemap>();
        aSource = GetComponent<AudioSource>();
        tp = tilemap.GetComponent<TilePlacer>();
        // Started before rb, sr and ac are assigned; this works because the coroutine first waits
        // 1 s before touching them.
        StartCoroutine("move");
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        ac = GetComponent<Animator>();

        dodoLoc = transform.GetChild(0).gameObject;
        Vector3 dodoLocPos = dodoLoc.transform.position;
        dodoCellPos = tilemap.WorldToCell(new Vector3(
            dodoLocPos.x,
            dodoLocPos.y
        ));
        // The spawn cell is passed to revertTile as well, not only the cells reached by hops.
        tp.revertTile(dodoCellPos);
    }

    IEnumerator move() {
        yield return new WaitForSeconds(1f);

        aSource.PlayOneShot(dodoJumpSound);

        if (UnityEngine.Random.Range(0, 2) == 0) {
            stepsTaken++;
            ac.SetBool("isJump", true);
            sr.flipX = false;
            transform.position += Vector3.left*.75f + Vector3.down * .3f;
            yield return new WaitForSeconds(.5f);
            // stepsTaken is incremented first, so this holds from the sixth hop on; gravity is
            // switched on mid-hop, before the final 1-unit drop.
            if (stepsTaken > 5) {
                rb.gravityScale = 1;
            }
            transform.position += Vector3.down;
            ac.SetBool("isJump", false);
        }
        else {
            stepsTaken++;
            ac.SetBool("isJump", true);
            sr.flipX = true;
            transform.position += Vector3.right * .75f + Vector3.down * .3f;
            yield return new WaitForSeconds(.5f);
            if (stepsTaken > 5)
            {
                rb.gravityScale = 1;
            }
            transform.position += Vector3.down;
            ac.SetBool("isJump", false);
        }

        Vector3 dodoLocPos = dodoLoc.transform.position;
        dodoCellPos = tilemap.WorldToCell(new Vector3(
            dodoLocPos.x,
            dodoLocPos.y
        ));
        tp.revertTile(dodoCellPos);
        
        StartCoroutine("move");
    }



    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Map") {
            rb.gravityScale = 1f;
        }
    }

    public void destroyDodo() {
        // The animator's isDead flag serves as the guard, so the sound and the delayed Destroy
        // happen once however often this is called.
        if (ac.GetBool("isDead")) return;
        aSource.PlayOneShot(dodoDeathSound);
        ac.SetBool("isDead", true);
        StartCoroutine("delayDestroy");
    }

    IEnumerator delayDestroy() {
        yield return new WaitForSeconds(.5f);
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Uses the enter event for Background, so touching that trigger destroys the Dodo at once
        // rather than on leaving it.
        if(collision.gameObject.tag == "Background")
        {
            Destroy(gameObject);
        }
    }
}
