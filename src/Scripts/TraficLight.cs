/*
 * Toggles whether the side of its parent tile that faces direction is open. The open flag lives on
 * the tile's side, so this component stores no state of its own.
 */
using UnityEngine;

public class TraficLight : MonoBehaviour
{
	public Tile tile;
	public Vector2 direction;

	void Awake()
	{
		// Searches this object and then its parents, so the light can be a child of the tile.
		tile = GetComponentInParent<Tile>();
	}

	void Update()
	{
		
	}

	public void OnClick()
	{
		SetSideOpen(!IsSideOpen());
	}

	public bool IsSideOpen()
	{
		return tile.GetSide(direction).open;
	}

	public void SetSideOpen(bool open)
	{
		tile.GetSide(direction).open = open;
	}
}
