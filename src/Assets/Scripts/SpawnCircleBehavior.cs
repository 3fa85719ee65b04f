/*
 * Deactivates its own object as soon as it starts.
 */
using UnityEngine;

public class SpawnCircleBehavior : MonoBehaviour
{
    void Start() {
        gameObject.SetActive(false);
    }
}
