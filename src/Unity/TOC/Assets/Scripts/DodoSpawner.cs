/*
 * Spawns Dodo enemies from a coroutine that restarts itself and checks its conditions once per
 * frame. A spawn needs enough time since the last one, the player on the map, fewer Dodos than
 * limit, and a per-frame roll under prob. When all hold, it blinks the left or right warning
 * circle and then instantiates the Dodo on that side at height 2.7.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DodoSpawner : MonoBehaviour
{
    [SerializeField] GameObject enemy;
    [SerializeField] float prob;
    [SerializeField] float timeDiff;
    [SerializeField] int limit;
    float time;
    [SerializeField] GameObject leftCircle;
    [SerializeField] GameObject rightCircle;



    private void Start()
    {
        time = Time.time;
        StartCoroutine("spawn");
    }

    IEnumerator spawn()
    {
        // The required gap shrinks by 0.4 s per round but never drops below 7 s; e.g. with
        // timeDiff 10, round 5 needs 8 s, and round 10 would need 6 s, so 7 s applies.
        if (Time.time - time >= Mathf.Max(7, timeDiff - PlayerStatus.roundNum * .4f)
            && GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehavior>().onMap
            && GameObject.FindGameObjectsWithTag("Dodo").Length < limit
            && UnityEngine.Random.Range(0f, 1f) < prob)
        {
            //circle lasts 1.5 sec then enemy spawns
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                leftCircle.SetActive(true);

                //circle lasts 1.5 sec then enemy spawns
                yield return new WaitForSeconds(.5f);
                leftCircle.SetActive(false);
                yield return new WaitForSeconds(.3f);
                leftCircle.SetActive(true);
                yield return new WaitForSeconds(.7f);
                leftCircle.SetActive(false);
                Instantiate(enemy, new Vector3(-.8f, 2.7f, -3), Quaternion.identity);
            }
            else
            {
                rightCircle.SetActive(true);

                //circle lasts 1.5 sec then enemy spawns
                yield return new WaitForSeconds(.5f);
                rightCircle.SetActive(false);
                yield return new WaitForSeconds(.3f);
                rightCircle.SetActive(true);
                yield return new WaitForSeconds(.7f);
                rightCircle.SetActive(false);
                Instantiate(enemy, new Vector3(.7f, 2.7f, -3), Quaternion.identity);
            }

            // Reset only after the Dodo appears, so the next gap is counted from the end of the
            // 1.5 s warning.
            time = Time.time;
        }
        // Waiting one frame before restarting keeps the checks to one per frame, and no new check
        // begins while a warning sequence is running.
        yield return null;
        StartCoroutine("spawn");
    }
}
