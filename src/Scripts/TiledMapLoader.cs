/*
 * Parses a Tiled XML map. Load reads the map size, then builds one TileSet per tileset node that
 * maps local tile ids to image file names, then fills a layer-by-x-by-y array of gids. Load must
 * run before GetLayers or GetSpriteFromGid, since both read the state it fills. GetSpriteFromGid
 * resolves a gid by adding each tileset's firstGid to each of its local ids.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;

public class TiledMapLoader
{
	private string xmlContent;
	private XmlDocument document;

	public int width;
	public int height;
	private int[,,] layers;

	List<TileSet> tileSets = new List<TileSet>();

	public TiledMapLoader(string xmlContent)
	{
		this.xmlContent = xmlContent;
	}

	public void Load()
	{
		document = new XmlDocument();
		// With no resolver, the parser does not fetch external resources that the XML refers to.
		document.XmlResolver = null;
		document.LoadXml(xmlContent);
		XmlNode mapNode = document.SelectSingleNode("map");

		// A missing attribute throws a NullReferenceException, and a non-numeric value makes
		// int.Parse throw.
		width = int.Parse(mapNode.Attributes["width"].Value);
		height = int.Parse(mapNode.Attributes["height"].Value);

		XmlNodeList tileSetNodeList = mapNode.SelectNodes("tileset");

		foreach(XmlNode tileSet in tileSetNodeList)
		{
			int firstGid = int.Parse(tileSet.Attributes["firstgid"].Value);//there can be multiple tileSet, need a firstGid value to substract to all gid to match the right sprite

			Dictionary<int, string> spritesName = new Dictionary<int, string>();
			XmlNodeList tileNodeList = tileSet.SelectNodes("tile");//all sprite in the tileSet
			foreach(XmlNode tile in tileNodeList)
			{
				int id = int.Parse(tile.Attributes["id"].Value);

				string imageSource = tile.SelectSingleNode("image").Attributes["source"].Value;//texture path
				string spriteName = Path.GetFileNameWithoutExtension(imageSource);//get texture Name

				// A duplicate id within one tileset makes Add throw.
				spritesName.Add(id, spriteName);//with his id
			}

			tileSets.Add(new TileSet(firstGid, spritesName));
		}

		LoadLayers();
	}

	void LoadLayers()
	{
		XmlNodeList layersNodeList = document.SelectSingleNode("map").SelectNodes("layer");//All Layer
		// Indexed as [layer, x, y], and every layer uses the map's width and height.
		layers = new int[layersNodeList.Count, width, height];//all in one array
		int layerNumb = 0;
		foreach(XmlNode layer in layersNodeList)
		{
			int x = 0;
			int y = 0;
			// Expects each layer's first child to hold one element per cell in row order: x wraps
			// at width and y advances. With width 3, the fourth element lands at x 0, y 1. More
			// than width × height elements throws IndexOutOfRangeException.
			foreach(XmlNode data in layer.FirstChild.ChildNodes)
			{
				int gid = int.Parse(data.Attributes["gid"].Value);
				layers[layerNumb,x,y] = gid;

				x++;
				if(x == width)
				{
					x = 0;
					y++;
				}
			}
			layerNumb++;
		}
	}

	public string GetSpriteFromGid(int gid)
	{
		foreach(TileSet tileSet in tileSets)
		{
			foreach(KeyValuePair<int, string> sprite in tileSet.spritesName)
			{
				// For example, firstGid 10 and local id 3 match gid 13. Tilesets are checked in
				// file order, and the first match wins.
				if(gid == tileSet.firstGid + sprite.Key)//if   the gid in xml match this sprite
					return sprite.Value;
			}
		}
		// Reached when no tileset holds a tile for this gid.
		return null;
	}

	public int[,,] GetLayers()
	{
		// Returns the loader's own array rather than a copy, and null before Load has run.
		return layers;
	}

	/// <summary>
	/// Holds one tileset's gid offset and its map from local id to sprite name.
	/// </summary>
	class TileSet
	{
		public int firstGid;
		public Dictionary<int, string> spritesName;

		public TileSet(int firstGid, Dictionary<int, string> spritesName)
		{
			this.firstGid = firstGid;
			this.spritesName = spritesName;
		}
	}
}
