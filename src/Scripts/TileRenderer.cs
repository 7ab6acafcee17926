/*
 * Places and draws a map tile. Init must run before Start: it caches the Tile and SpriteRenderer
 * and sets the isometric position. Start then sets the draw order from the tile position and
 * fetches the sprite by name from TileAtlas.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class TileRenderer : MonoBehaviour
{
	const float heightOffsetSprite = 0.5f;

	public Tile tile;
	public SpriteRenderer spriteRenderer;
	public string spriteName;

	public void Init(string spriteName)
	{
		this.spriteName = spriteName;
		tile = GetComponent<Tile>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		// Places the sprite heightOffsetSprite (0.5 units) below the tile's isometric point.
		transform.position = Iso.ToIsoTile(tile.position) - Vector2.up * heightOffsetSprite;
	}
	void Start()
	{
		Vector2 pos = tile.position;
		spriteRenderer.sortingOrder = Iso.GetDepth(pos, 0);

		Sprite sprite = TileAtlas.instance.GetSprite(spriteName);
		if(sprite != null)
			spriteRenderer.sprite = sprite;
		else
		{
			// An unknown name is only logged, and the renderer keeps whatever sprite it already
			// had.
			Debug.Log("Unknown sprite " + spriteName + " " + tile.position);
		}
	}
}
