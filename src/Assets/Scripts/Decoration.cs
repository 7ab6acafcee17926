/*
 * Shows one decoration sprite. Init, called while the map loads, snaps the grid position to the
 * isometric tile grid and raises it by 0.25 per floor, less a fixed 0.17. Start then sets the
 * sorting depth and looks the sprite up by name in TileAtlas, only logging when the name is
 * unknown.
 */
using UnityEngine;

public class Decoration : MonoBehaviour {

    private const float heightFloor = 0.25f;

    private Vector2 position;
    public int floor;
    public string spriteName;
    private SpriteRenderer spriteRenderer;

    public void Init(Vector2 position, int floor, string spriteName)
    {
        transform.position = Iso.ToIsoTile(position) + Vector2.up * (floor * heightFloor - 0.17f);
        this.position = position;
        this.floor = floor;
        this.spriteName = spriteName;
    }

    // Use this for initialization
    void Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = Iso.GetDepth (position, floor);

        Sprite sprite = TileAtlas.instance.GetSprite(spriteName);
        if (sprite != null)
        {
            spriteRenderer.sprite = sprite;
        }
        else
        {
            Debug.Log("Unknown sprite " + spriteName + " at " + position + " floor " + floor);
        }
    }
	
	// Update is called once per frame
	void Update () {
	}
}
