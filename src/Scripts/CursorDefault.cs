/*
 * Sets the hardware cursor to the assigned texture once on start, with the hotspot at the
 * texture's top-left corner.
 */
using UnityEngine;

public class CursorDefault : MonoBehaviour
{
	public Texture2D cursor;

	void Start()
	{
		Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);
	}

	void Update()
	{
		
	}
}
