/*
 * When a Background-tagged object enters this trigger, it is destroyed and a new bg copy is
 * spawned at (41, -0.4, 5).
 */
using UnityEngine;

public class MenuBackgroundInitializer : MonoBehaviour
{
    [SerializeField] GameObject bg;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Background")
        {
            Instantiate(bg, new Vector3(41, -0.4f, 5), Quaternion.identity);
            Destroy(collision.gameObject);
        }
    }
}
