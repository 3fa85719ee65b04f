/*
 * Checks every frame whether any enemy occupies the player's tile cell. A CaveBert or Frog on the
 * same cell costs one health, triggers PlayerBehavior.DeleteEnemies and starts the Died sequence;
 * a Dodo on the same cell is told to destroy itself instead. Died clears the player's onMap flag
 * for a while, and the spawners also require that flag before spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamageBehavior : MonoBehaviour
{
    [SerializeField] GameObject box;
    [SerializeField] Sprite swear;
    AudioSource playerAudio;
    Animator ac;

    [SerializeField] AudioClip swearSound;
    // Start is called before the first frame update
    void Start()
    {
        // The box sprite stays hidden until Died shows it.
        box.GetComponent<SpriteRenderer>().enabled = false;
        ac = GetComponent<Animator>();
        playerAudio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        GameObject[] caveberts = GameObject.FindGameObjectsWithTag("CaveBert");
        if (caveberts.Length >= 1)
        {
            foreach (GameObject caveBert in caveberts)
            {
                // Cells are compared as exact Vector3Int values, so only an identical tile cell
                // counts as a hit; the enemy scripts refresh their cells only after each hop
                // lands.
                if (caveBert.GetComponent<CavebertBehavior>().bertCellPos == GetComponent<PlayerBehavior>().playerCellPos) {
                    PlayerStatus.health -= 1;
                    PlayerBehavior.DeleteEnemies();
                    StartCoroutine("Died");
                }
            }
        }
        GameObject[] frogs = GameObject.FindGameObjectsWithTag("Frog");
        if (frogs.Length >= 1) {
            foreach (GameObject frog in frogs)
            {
                if (frog.GetComponent<PurpleFrogBehavior>().frogCellPos == GetComponent<PlayerBehavior>().playerCellPos)
                {
                    PlayerStatus.health -= 1;
                    PlayerBehavior.DeleteEnemies();
                    StartCoroutine("Died");
                }
            }
        }
        GameObject[] dodos = GameObject.FindGameObjectsWithTag("Dodo");
        if (dodos.Length >= 1)
        {
            foreach (GameObject dodo in dodos)
            {
                if (dodo.GetComponent<DodoBehavior>().dodoCellPos == GetComponent<PlayerBehavior>().playerCellPos)
                {
                    // destroyDodo returns early once its isDead flag is set, so calling it on
                    // consecutive frames while the cells still match plays the death only once.
                    dodo.GetComponent<DodoBehavior>().destroyDodo();
                }
            }
        }
    }

    /// <summary>
    /// Shows the box and plays the swear clip at full volume, holds onMap false for 1.72 s, then
    /// restores volume 0.3, onMap and the normal animation.
    /// </summary>
    private IEnumerator Died() {
        ac.SetBool("IsUpJump", false);
        ac.SetBool("IsDownJump", false);
        ac.SetBool("IsDead", true);
        GetComponent<PlayerBehavior>().onMap = false;
        box.GetComponent<SpriteRenderer>().enabled = true;
        playerAudio.volume = 1;
        playerAudio.PlayOneShot(swearSound);
        yield return new WaitForSeconds(1.72f);
        playerAudio.volume = 0.3f;
        GetComponent<PlayerBehavior>().onMap = true;
        box.GetComponent<SpriteRenderer>().enabled = false;
        ac.SetBool("IsDead", false);
    }
}
