/*
 * Turns the oldTile cell under playerLoc into one of newTile[0..2] for 25 points once the player
 * is at rest. revertTile undoes a single cell for minus 25, and revert restores every tile for a
 * new round.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilePlacer : MonoBehaviour
{
    public Tilemap tiles;

    [SerializeField]
    public TileBase oldTile;

    [SerializeField]
    public TileBase[] newTile;

    GameObject player;

    [SerializeField]
    private GameObject playerLoc;
    
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    public void revertTile(Vector3Int cellPos) {
        if (tiles.GetTile(cellPos) && tiles.GetTile(cellPos) != oldTile) {
            tiles.SetTile(cellPos, oldTile);
            PlayerStatus.points -= 25;
        }
    }

    void Update() {
        Vector3 pos = playerLoc.transform.position;
        pos = new Vector3(pos.x, pos.y);
        Vector3Int cellPosition = tiles.WorldToCell(pos);

        // Scores only on oldTile, only while the player's Rigidbody is still and its z is not 1,
        // so each cell scores once until it is reverted.
        if (tiles.GetTile(cellPosition) && tiles.GetTile(cellPosition) == oldTile && player.transform.position.z!=1f && player.GetComponent<Rigidbody2D>().velocity==Vector2.zero) {
            // The integer Random.Range excludes 3, so the index is 0, 1 or 2.
            tiles.SetTile(cellPosition, newTile[Random.Range(0, 3)]);
            PlayerStatus.points += 25;
        }
    }

    public void revert() {
        tiles.SwapTile(newTile[0], oldTile);
        tiles.SwapTile(newTile[1], oldTile);
        tiles.SwapTile(newTile[2], oldTile);
    }
}
