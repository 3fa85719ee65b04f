/*
 * Recycles scrolling backgrounds: when a Background-tagged object enters this trigger, a new copy
 * is spawned at (30, 0, 5) and the old one destroyed.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class BackgroundInitializer : MonoBehaviour
{
    [SerializeField] GameObject background;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Background") {
            Instantiate(background, new Vector3(30, 0, 5), Quaternion.identity);
            Destroy(collision.gameObject);
        }
    }
}
