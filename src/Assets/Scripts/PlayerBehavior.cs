/*
 * Reads the keyboard and starts one of four waypoint jump scripts, but only when the player is on
 * the map and none is running. It also sets the animator flags and sprite flip and enables the
 * tilemap's TilePlacer. Leaving the Map trigger stops every jump and switches gravity on. Touching
 * Background afterwards costs a life, clears enemies and respawns the player at startPos.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.InputSystem;

public class PlayerBehavior : MonoBehaviour
{
    private Keyboard kb;
    private Rigidbody2D rb;
    /// <summary>
    /// False from a fall until respawn; no jump starts while it is false. The disk scripts and
    /// PlayerStatus also write it.
    /// </summary>
    public bool onMap;
    private SpriteRenderer sr;
    private Animator ac;

    /// <summary>
    /// Captured in Start; respawns, disks and new rounds all return the player here.
    /// </summary>
    public Vector3 startPos;
    public Vector3Int playerCellPos;
    private AudioSource playerAudio;

    [SerializeField]
    private AudioClip fall;
    [SerializeField]
    private GameObject tilemap;
    [SerializeField]
    private Sprite leftUp, rightUp, leftDown, rightDown;

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
        // Fixes the frame rate at 30, which also fixes the units-per-second speed of the
        // deltaTime-scaled jump scripts.
        Application.targetFrameRate=30;
        rb = GetComponent<Rigidbody2D>();
        onMap = true;
        sr = GetComponent<SpriteRenderer>();
        playerAudio = GetComponent<AudioSource>();
        ac = GetComponent<Animator>();
        // All jump scripts start disabled, so the first Update treats the player as idle, and
        // TilePlacer stays off until the first jump.
        GetComponent<JumpLeftUpBehavior>().enabled = false;
        GetComponent<JumpRightDownBehavior>().enabled = false;
        GetComponent<JumpRightUpBehavior>().enabled = false;
        GetComponent<JumpLeftDownBehavior>().enabled = false;
        tilemap.GetComponent<TilePlacer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        kb = Keyboard.current;
        // Uses the first child's x and y with z left at 0, so the z of 3 set on a fall does not
        // shift the cell.
        playerCellPos = tilemap.GetComponent<Tilemap>().WorldToCell(new Vector3(transform.GetChild(0).position.x,  transform.GetChild(0).position.y));
        if (!GetComponent<JumpLeftUpBehavior>().enabled && !GetComponent<JumpRightUpBehavior>().enabled && !GetComponent<JumpRightDownBehavior>().enabled && !GetComponent<JumpLeftDownBehavior>().enabled && onMap) {
            ac.SetBool("IsDownJump", false);
            ac.SetBool("IsUpJump", false);
            foreach (var j in GetComponent<JumpLeftUpBehavior>().paths) {
                j.transform.position = transform.position;
            }
            // Keys are tested in the order A/Left, W/Up, D/Right, S/Down, so if several are held
            // only the first match starts a jump.
            if (kb.aKey.isPressed||kb.leftArrowKey.isPressed) {
                ac.SetBool("IsUpJump", true);
                sr.flipX = true;
                GetComponent<JumpLeftUpBehavior>().enabled = true;
                playerAudio.PlayOneShot(playerAudio.clip);
                tilemap.GetComponent<TilePlacer>().enabled = true;
            }
            else if (kb.wKey.isPressed || kb.upArrowKey.isPressed) {
                ac.SetBool("IsUpJump", true);
                sr.flipX = false;
                GetComponent<JumpRightUpBehavior>().enabled = true;
                playerAudio.PlayOneShot(playerAudio.clip);
                tilemap.GetComponent<TilePlacer>().enabled = true;
            }
            else if (kb.dKey.isPressed||kb.rightArrowKey.isPressed) {
                ac.SetBool("IsUpJump", false);
                ac.SetBool("IsDownJump", true);
                sr.flipX = true;
                GetComponent<JumpRightDownBehavior>().enabled = true;
                playerAudio.PlayOneShot(playerAudio.clip);
                tilemap.GetComponent<TilePlacer>().enabled = true;
            }
            else if (kb.sKey.isPressed||kb.downArrowKey.isPressed) {
                ac.SetBool("IsDownJump", true);
                sr.flipX = false;
                GetComponent<JumpLeftDownBehavior>().enabled = true;
                playerAudio.PlayOneShot(playerAudio.clip);
                tilemap.GetComponent<TilePlacer>().enabled = true;
            }
        }
        else {
            playerCellPos = tilemap.GetComponent<Tilemap>().WorldToCell(new Vector3(transform.GetChild(0).position.x,  transform.GetChild(0).position.y));
        }
    }

    /// <summary>
    /// Leaving the Map trigger means a fall: z becomes 3, every jump stops, gravity 1 pulls the
    /// body down, and the fall clip plays at full volume.
    /// </summary>
    void OnTriggerExit2D(Collider2D collision) {
        if (collision.gameObject.tag == "Map") {
            onMap = false;
            transform.position = new Vector3(transform.position.x, transform.position.y, 3f);
            GetComponent<JumpLeftUpBehavior>().enabled = false;
            GetComponent<JumpRightDownBehavior>().enabled = false;
            GetComponent<JumpRightUpBehavior>().enabled = false;
            GetComponent<JumpLeftDownBehavior>().enabled = false;
            rb.velocity = Vector2.zero;
            rb.gravityScale = 1f;
            playerAudio.PlayOneShot(fall);
            playerAudio.volume = 1f;
        }
    }

    /// <summary>
    /// Landing on Background after a fall takes one life, removes enemies, stops the body and puts
    /// the player back at startPos with the leftDown sprite.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Background") {
            PlayerStatus.health--;
            DeleteEnemies();
            rb.gravityScale = 0f;
            rb.velocity = Vector2.zero;
            playerAudio.Stop();
            playerAudio.volume = 0.3f;
            onMap=true;
            transform.position = startPos;
            sr.sprite = leftDown;
        }
    }

    /// <summary>
    /// Static so PlayerStatus can also call it when a level is complete. It destroys every object
    /// tagged CaveBert, Dodo or Frog, and the Length checks only skip empty loops.
    /// </summary>
    public static void DeleteEnemies() {
        GameObject[] caveberts = GameObject.FindGameObjectsWithTag("CaveBert");
        if (caveberts.Length >= 1) {
            foreach (GameObject caveBert in caveberts) {
                GameObject.Destroy(caveBert);
            }
        }
        GameObject[] dodos = GameObject.FindGameObjectsWithTag("Dodo");
        if (dodos.Length >= 1) {
            foreach (GameObject dodo in dodos) {
                GameObject.Destroy(dodo);
            }
        }
        GameObject[] frogs = GameObject.FindGameObjectsWithTag("Frog");
        if (frogs.Length >= 1) {
            foreach (GameObject frog in frogs) {
                GameObject.Destroy(frog);
            }
        }
        
    }
}
