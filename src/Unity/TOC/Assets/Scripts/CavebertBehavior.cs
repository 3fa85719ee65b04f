/*
 * Drives one CaveBert enemy that hops across a diagonal grid. Start caches components and its
 * first tile cell, then launches move, a coroutine that performs one hop and restarts itself. For
 * its first five hops it is a boulder rolling randomly down-left or down-right; after that each
 * hop goes to whichever of the four diagonal neighbours getMin finds closest to the player. After
 * every hop bertCellPos is refreshed from the child marker, and DamageBehavior compares it with
 * the player's cell each frame. Leaving the Map trigger makes it fall, and leaving the Background
 * trigger destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class CavebertBehavior : MonoBehaviour
{
    GameObject player;
    [SerializeField] Sprite boulder;
    [SerializeField] Sprite upleft;
    [SerializeField] Sprite upright;
    [SerializeField] Sprite downleft;
    [SerializeField] Sprite downright;

    SpriteRenderer sr;
    Rigidbody2D rb;
    AudioSource aSource;

    /// <summary>
    /// Tile cell under the child marker, refreshed after every hop; public because DamageBehavior
    /// matches it against the player's cell to decide a hit.
    /// </summary>
    public Vector3Int bertCellPos;
    /// <summary>
    /// First child object; its position, not the root's, is the point converted to a tile cell.
    /// </summary>
    GameObject location;
    Tilemap tilemap;

    [SerializeField] AudioClip caveJumpSound;
    [SerializeField] AudioClip caveFallSound;

    /// <summary>
    /// Starts true and flips to false once boulderMoves reaches 5; nothing sets it back.
    /// </summary>
    bool isBoulder = true;
    /// <summary>
    /// Count of completed boulder hops, incremented only in the boulder branch of move.
    /// </summary>
    int boulderMoves;

    Animator ac;


    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        tilemap = GameObject.FindGameObjectWithTag("Map").GetComponent<Tilemap>();
        aSource = GetComponent<AudioSource>();
        sr = GetComponent<SpriteRenderer>();
        sr.transform.localScale = new Vector3(0.354f, 0.354f, 1);
        rb = GetComponent<Rigidbody2D>();
        ac = GetComponent<Animator>();
        sr.sprite = boulder;
        location = transform.GetChild(0).gameObject;
        // Only the child's x and y are passed, with z left at 0, so the cell depends on the 2D
        // position alone.
        bertCellPos = tilemap.WorldToCell(new Vector3(
            location.transform.position.x,
            location.transform.position.y
        ));

        // Started by name, as is every restart below, so renaming move means changing these
        // strings too.
        StartCoroutine("move");
        
    }

    /// <summary>
    /// Each run performs at most one hop and then starts a fresh run of itself; the chain ends when
    /// the object is destroyed, which stops its coroutines.
    /// </summary>
    IEnumerator move() {
            // Checked at the start of each run, so the change happens on the run after the fifth
            // boulder hop: the animator leaves isBoulder, waits 0.2 s, enters isBert, and the same
            // run goes straight on into the non-boulder branch.
            if (isBoulder && boulderMoves >= 5) {
                isBoulder = false;
                ac.SetBool("isBoulder", false);
                yield return new WaitForSeconds(.2f);
                ac.SetBool("isBert", true);
                sr.sprite = downleft;
            }

            //NOT boulder
            if (!isBoulder)
            {
                // Non-boulder hops come about 2.3 s apart: this 2 s wait plus the 0.3 s mid-jump
                // pause.
                yield return new WaitForSeconds(2f);

                
                //if not boulder get direction
                ArrayList minDists = getMin();
                // getMin returns several indices when distances tie, and one is picked uniformly;
                // e.g. with the player directly below, down-left and down-right are equally far
                // and each has a 1 in 2 chance.
                int rand = UnityEngine.Random.Range(0, minDists.Count);
                int res = (int)minDists[rand];
                
                //move according to direction
                if (res == 0)
                {
                    ac.SetBool("isBackJump", true);
                    sr.flipX = true;
                    // An upward hop is split around the 0.3 s animation pause: 0.25 left and 1.3
                    // up, then 0.5 more left, totalling the 0.75 by 1.3 offset that upLeft
                    // measures.
                    transform.position += Vector3.left * .25f + Vector3.up * 1.3f;
                    yield return new WaitForSeconds(.3f);
                    ac.SetBool("isBackJump", false);
                    sr.sprite = upright;
                    transform.position += Vector3.left * .5f;
                }
                else if (res == 1)
                {
                    ac.SetBool("isBackJump", true);
                    sr.flipX = false;
                    transform.position += Vector3.right * .25f + Vector3.up * 1.3f;
                    yield return new WaitForSeconds(.3f);
                    ac.SetBool("isBackJump", false);
                    sr.sprite = upright;
                    transform.position += Vector3.right * .5f;
                }
                else if (res == 2)
                {
                    ac.SetBool("isFrontJump", true);
                    sr.flipX = false;
                    // Downward hops split the same way: 0.75 sideways and 0.3 down, then 1 more
                    // down, totalling the 1.3 drop that downLeft and downRight measure.
                    transform.position += Vector3.left * .75f + Vector3.down * .3f;
                    yield return new WaitForSeconds(.3f);
                    ac.SetBool("isFrontJump", false);
                    sr.sprite = downleft;
                    transform.position += Vector3.down;
                }
                else
                {
                    ac.SetBool("isFrontJump", true);
                    sr.flipX = true;
                    transform.position += Vector3.right * .75f + Vector3.down * .3f;
                    yield return new WaitForSeconds(.3f);
                    ac.SetBool("isFrontJump", false);
                    sr.sprite = downleft;
                    transform.position += Vector3.down;
                }

                aSource.PlayOneShot(caveJumpSound);

                // Recomputed only after the hop has landed, so during the 0.3 s mid-jump pause the
                // cell still reports the starting tile.
                bertCellPos = tilemap.WorldToCell(new Vector3(
                    location.transform.position.x,
                    location.transform.position.y
                ));

                StartCoroutine("move");
            }
            else//boulder
            {
                // Boulder hops wait 1 s, then drop down-left or down-right with equal chance,
                // ignoring where the player is.
                sr.sprite = boulder;
                yield return new WaitForSeconds(1f);
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    ac.SetBool("isFrontJump", true);
                    sr.flipX = false;
                    transform.position += Vector3.left * .75f + Vector3.down * .3f;
                    //will cause problems on the bottom of the screen
                    yield return new WaitForSeconds(.3f);
                    ac.SetBool("isFrontJump", false);
                    transform.position += Vector3.down;
                }
                else
                {
                    ac.SetBool("isFrontJump", true);
                    sr.flipX = true;
                    transform.position += Vector3.right * .75f + Vector3.down * .3f;
                    //will cause problems on the bottom of the screen
                    yield return new WaitForSeconds(.3f);
                    ac.SetBool("isFrontJump", false);
                    transform.position += Vector3.down;
                }

                aSource.PlayOneShot(caveJumpSound);
                // After the fifth increment, the next run of move performs the change of form.
                boulderMoves++;
                bertCellPos = tilemap.WorldToCell(new Vector3(
                    location.transform.position.x,
                    location.transform.position.y
                ));

                StartCoroutine("move");
            }
    }
    void nextMoveBoulder() {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            transform.position += Vector3.left * .75f + Vector3.down * .3f; //will cause problems on the bottom of the screen
            transform.position += Vector3.down;
        }
        else
        {
            transform.position += Vector3.right * .75f + Vector3.down * .3f; //will cause problems on the bottom of the screen
            transform.position += Vector3.down;
        }
    }

    void nextMove()
    {
        //if not boulder get direction
        ArrayList minDists = getMin();
        int rand = UnityEngine.Random.Range(0, minDists.Count);
        int res = (int)minDists[rand];

        //move according to direction
        if (res == 0)
        {
            ac.SetBool("isBackJump", true);
            sr.sprite = upleft;
            transform.position = upLeft();
            ac.SetBool("isBackJump", false);
        }
        else if (res == 1)
        {
            ac.SetBool("isBackJump", true);
            sr.sprite = upright;
            transform.position = upRight();
            ac.SetBool("isBackJump", false);
        }
        else if (res == 2)
        {
            ac.SetBool("isFrontJump", true);
            sr.sprite = downleft;
            sr.flipX = false;
            transform.position += Vector3.left * .75f + Vector3.down * .3f; //will cause problems on the bottom of the screen
            ac.SetBool("isFrontJump", false);
            transform.position += Vector3.down;
        }
        else
        {
            ac.SetBool("isFrontJump", true);
            sr.sprite = downleft;
            transform.position = downRight();
            ac.SetBool("isFrontJump", false);
        }
    }

    //return arraylist of minimum distances
    ArrayList getMin() {
        // Measures the distance from each of the four diagonal neighbour points to the player and
        // returns every index sharing the smallest distance, so the list holds at least one entry.
        Vector3 playerPos = player.transform.position;
        ArrayList minDists = new ArrayList();
        float[] dists = { 
            Vector3.Distance(upLeft(), playerPos),
            Vector3.Distance(upRight(), playerPos),
            Vector3.Distance(downLeft(), playerPos),
            Vector3.Distance(downRight(), playerPos)
        };

        //find min value
        int minVal = 0;
        // Strict less-than keeps the earliest index on a tie; the second loop then collects all
        // tied indices anyway.
        for(int i = 1; i < dists.Length; ++i) {
            if (dists[i] < dists[minVal]) {
                minVal = i;
            }
        }

        //get all indices of the min value
        for (int i = 0; i < dists.Length; ++i) {
            // Exact float equality, so only neighbours at precisely the same distance count as
            // tied.
            if (dists[i] == dists[minVal]) {
                minDists.Add(i);
            }
        }

        return minDists;
    }

    /// <summary>
    /// The four neighbour points lie 1.3 units up or down and 0.75 left or right of the root
    /// position, the same total displacement each hop in move produces.
    /// </summary>
    Vector3 upLeft() {
        return transform.position + Vector3.up * 1.3f + Vector3.left * .75f;
    }

    Vector3 upRight() {
        return transform.position + Vector3.up * 1.3f + Vector3.right * .75f;
    }

    Vector3 downLeft() {
        return transform.position + Vector3.down * 1.3f + Vector3.left * .75f;
    }

    Vector3 downRight() {
        return transform.position + Vector3.down * 1.3f + Vector3.right * .75f;
    }

    /// <summary>
    /// Leaving the Map trigger turns on gravity, plays the fall sound and sets z to 1 while keeping
    /// x and y; leaving the Background trigger destroys the object, which also ends the move chain.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Map") {
            rb.gravityScale = 1f;
            aSource.PlayOneShot(caveFallSound);
            transform.position = new Vector3(
                transform.position.x,
                transform.position.y,
                1f);
        }
        if (collision.gameObject.tag == "Background") {
            Destroy(gameObject);
        }
    }

    
}
