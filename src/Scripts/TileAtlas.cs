/*
 * Provides a global lookup of sprites by name. The last instance to run Awake becomes the static
 * instance, and lookups scan its sprite array in order.
 */
using UnityEngine;

//TO BE USE WITH THE TileRenderer SYSTEM
public class TileAtlas : MonoBehaviour
{
	public static TileAtlas instance;

	public string[] folders;
	public Sprite[] sprites;


	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Returns the first sprite whose name matches, skipping null slots, or null when there is no
	/// match.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		foreach(Sprite sprite in sprites)
		{
			if(sprite != null && sprite.name == name)
			{
				return sprite;
			}
		}
		return null;
	}
}
