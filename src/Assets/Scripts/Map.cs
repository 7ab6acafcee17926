/*
 * Builds the level grid from a Tiled map text: layer 0 becomes Tile objects, and every further
 * layer becomes Decoration sprites. Start then scans the four borders for entrances, which Game
 * uses to spawn cars. Map also owns the list of live cars and answers the spatial questions Car
 * and Game ask: which tile is at a position, which cars are on a tile from a given side, whether a
 * car overlaps another and whether a spawn point is free.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour {

    public GameObject carPrefab;
    public CarRenderer.CarSpriteData[] carSprites;
    public CarRenderer.CarSpriteData[] publicCarSprites;

    // Map
    public GameObject decorationPrefab;
    public TextAsset levelFile;
    public List<PrefabData> prefabsData;
    public Sprite[] sprites;
    public int sizeX;
    public int sizeY;
    /// <summary>
    /// Indexed [y, x]; null cells have no tile.
    /// </summary>
    public Tile[,] map;

    public List<Car> cars;

    [System.Serializable]
    public struct Entrance {
        public Tile tile;
        public Vector2 origin;

        public Entrance(Tile tile, Vector2 origin) {
            this.tile = tile;
            this.origin = origin;
        }
    }

    public List<Entrance> entrances;

    void Awake()
    {
        cars = new List<Car>();
        entrances = new List<Entrance>();

        // A level set in another scene overrides the one assigned on the component.
        if (SceneDataPassing.levelToLoad != null)
        {
            levelFile = SceneDataPassing.levelToLoad;
        }

        // Loading in Awake fills the grid before Start looks for entrances.
        LoadMap();
    }

    // Use this for initialization
    void Start ()
    {
        // Note: we assume they are squares

        // North entrances
        for (int x = 0; x < map.GetLength(1); x++)
        {
            // Row 0 uses origin up, the last row down, column 0 right and the last column left;
            // the origin is the side a car enters through.
            TryAddEntrance(0, x, Vector2.up);
        }

        // South entrances
        for (int x = 0; x < map.GetLength(1); x++)
        {
            TryAddEntrance(map.GetLength(0) - 1, x, Vector2.down);
        }

        // West entrances
        for (int y = 0; y < map.GetLength(0); y++)
        {
            TryAddEntrance(y, 0, Vector2.right);
        }

        // East entrances
        for (int y = 0; y < map.GetLength(0); y++)
        {
            TryAddEntrance(y, map.GetLength(1) - 1, Vector2.left);
        }

    }

    public List<Car> GetCars(Tile tile, Vector2 origin)
    {
        List<Car> result = new List<Car>();

        // Matches the tile by reference and the origin exactly, scanning every live car.
        foreach (Car car in cars)
        {
            if (car.currentTile == tile && car.origin == origin)
            {
                result.Add(car);
            }
        }

        return result;
    }

    public void LoadMap() {
        TiledMapLoader tiledMap = new TiledMapLoader(levelFile.text);
        tiledMap.Load();

        map = new Tile[tiledMap.height, tiledMap.width];
        for (int y = 0; y < tiledMap.height; y++)
        {
            for (int x = 0; x < tiledMap.width; x++)
            {
                Vector2 position = new Vector2(x, y);
                // The Tiled array is read with both axes reversed; for example, in a map 10 wide
                // and 8 high, cell (x 0, y 0) reads row 7, column 9.
                int tileValue = tiledMap.GetLayers()[0,tiledMap.height - y - 1,tiledMap.width - x - 1];
                if (tileValue == 0) {
                    continue;
                }

                // Get prefab of this tile
                var spriteName = tiledMap.GetSpriteFromGid(tileValue);
                GameObject tilePrefab = GetPrefabData(spriteName);
                // An unknown sprite name falls back to the first entry of prefabsData.
                if (tilePrefab== null) {
                    Debug.Log("Unknown tile associated to " + tileValue + " at " + position);
                    tilePrefab = prefabsData[0].prefab;
                }

                GameObject instance = Instantiate(tilePrefab);
                instance.transform.parent = transform;
                Tile instanceTile = instance.GetComponent<Tile>();
                TileRenderer instanceTileRenderer = instance.GetComponent<TileRenderer>();

                // Store this tile in list of map
                map[y, x] = instanceTile;
                
                // Enable this tile
                instanceTile.Init(tileValue, this, position);
                // Both components are set up before the object is activated.
                instanceTileRenderer.Init(tiledMap.GetSpriteFromGid(tileValue));
                instanceTile.gameObject.SetActive(true);
            }

        }
        // The layer index doubles as the decoration's floor, so layer 1 is drawn one floor up.
        for (int i = 1; i < tiledMap.GetLayers().GetLength(0); i++) { //decoration layers
            for (int y = 0; y < tiledMap.height; y++)
            {
                for (int x = 0; x < tiledMap.width; x++)
                {
                    Vector2 position = new Vector2(x, y);
                    int tileValue = tiledMap.GetLayers()[i,tiledMap.height - y - 1,tiledMap.width - x - 1];
                    if (tileValue == 0) {
                        continue;
                    }
                    
                    GameObject instance = Instantiate(decorationPrefab);
                    instance.transform.parent = transform;
                    Decoration decoration = instance.GetComponent<Decoration>();
                    decoration.Init(position, i, tiledMap.GetSpriteFromGid(tileValue));
                    decoration.gameObject.SetActive(true);
                }
            }
        }
    }

    public bool isSpaceAvailable(Tile tile, Vector2 origin)
    {
        foreach (Car otherCar in GetCars(tile, origin))
        {
            // The spot is free only if no car from the same side is still within its first
            // safeAdvancementOtherCar of path.
            if (otherCar.advancement < Car.safeAdvancementOtherCar)
            {
                // That's going to be dangerous
                return false;
            }
        }
        return true;
    }

    public Car IsColliding(Car car)
    {
        foreach (Car otherCar in cars)
        {
            if (car == otherCar)
            {
                continue;
            }
            // Squared distance in map coordinates against the first car's radius squared; for
            // example, cars 0.1 apart with radius 0.12 give 0.01 <= 0.0144 and collide. The first
            // match in list order is returned.
            float distanceExpo2 = Mathf.Pow(car.position.x - otherCar.position.x, 2) + Mathf.Pow(car.position.y - otherCar.position.y, 2);
            if (distanceExpo2 <= System.Math.Pow(car.radiusCollision, 2))
            {
                return otherCar;
            }
        }
        return null;
    }

    public Car AddCar(Tile tile, Vector2 origin, List<Vector2> chosenDestinations, bool publicService)
    {
        if (!isSpaceAvailable(tile, origin))
            return null;
        GameObject car = Instantiate(carPrefab);
        car.transform.parent = transform;
        Car carInstance = car.GetComponent<Car>();
        // Car.Init runs before CarRenderer.Init, which reads the car's position as soon as it
        // starts.
        carInstance.Init(tile, origin, chosenDestinations, publicService);

        CarRenderer carRenderer = car.GetComponent<CarRenderer>();
        CarRenderer.CarSpriteData carSpriteSheet;
        if (publicService)
            carSpriteSheet = publicCarSprites[Random.Range(0, publicCarSprites.Length)];
        else
            carSpriteSheet = carSprites[Random.Range(0, carSprites.Length)];
        carRenderer.Init(carSpriteSheet);

        cars.Add(carInstance);
        return carInstance;
    }

    [System.Serializable]
    public class PrefabData {
        public string spriteName;
        public GameObject prefab;

        public PrefabData(string spriteName, GameObject prefab) {
            this.spriteName = spriteName;
            this.prefab = prefab;
        }
    }

    GameObject GetPrefabData(string spriteName)
    {
        foreach (var data in prefabsData) {
            if (data != null && data.spriteName == spriteName) {
                return data.prefab;
            }
        }
        return null;
    }

    public void RemoveCar(Car car)
    {
        // Removing from the list before destroying keeps GetCars and IsColliding from returning
        // this car.
        cars.Remove(car);
        Destroy(car.gameObject);
    }

    private void TryAddEntrance(int y, int x, Vector2 origin)
    {
        Tile tile = map[y, x];
        // Needs a tile with a side matching the entry direction.
        if (tile == null || tile.sides.Count == 0 || !tile.HasEntrance(origin))
        {
            // Not an empty or incomplete street
            return;
        }

        Entrance e;
        e.origin = origin;
        e.tile = map[y, x];
        entrances.Add(e);
    }

    public void SetTileAt(Vector2 vec, Tile tile) {
        map[Mathf.RoundToInt(vec.y), Mathf.RoundToInt(vec.x)] = tile;
    }

    public Tile GetTileAt(Vector2 vec) {
        // Positions are rounded to the nearest cell; outside the grid gives null, which Car treats
        // as the edge of the map.
        int x = Mathf.RoundToInt(vec.x);
        int y = Mathf.RoundToInt(vec.y);

        if (x < 0 || y < 0 || x >= map.GetLength(1) || y >= map.GetLength(0)) {
            return null;
        }

        return map[y, x];
    }
}
