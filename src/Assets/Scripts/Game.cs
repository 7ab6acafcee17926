/*
 * Runs a level. It starts spawning once the tutorial is done or skipped and gives each car a
 * random route. It listens to car events to add up the score. It opens the game-over menu either
 * when every car is accounted for or two seconds after a collision.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
    private const float ratePublicCar = 0.1f;

    public GameObject tutorialPanel;
    public Canvas gameOverMenu;

    public GameObject scoreEffectPrefab;
    public GameObject explosionPrefab;

    public Map map;
    public int carsToSpawn;
    private int carsFinished;

    // Points display
    public int score;

    void Awake()
    {
        map = GetComponentInChildren<Map>();
    }

    // Use this for initialization
    void Start ()
    {
        if (SceneDataPassing.showTutorial)
        {
            tutorialPanel.SetActive(true);
        }
        else
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        for (int i = 1; i <= carsToSpawn; i++)
        {
            // Schedules carsToSpawn calls 0.8 s apart, for example 3 cars at 0.8, 1.6 and 2.4 s;
            // Invoke by name reaches the parameterless overload.
            Invoke("SpawnGroupCar", i * 0.8f);
        }
    }

    void OnCarScore(Car car, int score)
    {
        this.score += score;

        GameObject scoreEffectPrefabInstance = Instantiate(scoreEffectPrefab);
        ScoreEffect scoreEffect = scoreEffectPrefabInstance.GetComponent<ScoreEffect>();
        scoreEffect.transform.position = car.transform.position + Vector3.up * 0.2f;
        scoreEffect.Init(score);
    }

    void OnCarFinish(Car car)
    {
        carsFinished++;
        // Cars refused at spawn are counted here too (see SpawnRandomCar), so the total can still
        // be reached.
        if (carsFinished == carsToSpawn)
        {
            ShowGameoverMenu();
        }
    }

    void OnCarCollision(Car car, Car secondCar)
    {
        // Every car stops for good; the game-over menu follows two seconds later.
        foreach(Car mapCar in map.cars)
        {
            mapCar.stopped = true;
        }

        GameObject explosionPrefabInstance = Instantiate(explosionPrefab);
        explosionPrefabInstance.transform.position = car.transform.position;
        SpriteRenderer explosionSpriteRenderer = explosionPrefabInstance.GetComponent<SpriteRenderer>();
        explosionSpriteRenderer.sortingOrder = Iso.GetDepth(car.position, 0);

        Invoke("ShowGameoverMenu", 2);
    }

    void ShowGameoverMenu()
    {
        gameOverMenu.gameObject.SetActive(true);
    }
        
    void SpawnGroupCar()
    {
        SpawnGroupCar(1);
    }

    void SpawnGroupCar(int count)
    {
        for (int i = 0; i < count; i++)
        {
            SpawnRandomCar();
        }
    }

    void SpawnRandomCar()
    {
        var entranceIndex = Random.Range(0, map.entrances.Count);
        var entrance = map.entrances[entranceIndex];
        var publicService = Random.value < ratePublicCar;
        // AddCar returns null when the entrance lane is still occupied near its start; that car is
        // counted as finished so the game can end.
        Car newCar = map.AddCar(entrance.tile, entrance.origin, GetRandomTrajectory(entrance.tile.position, entrance.origin), publicService);
        if (newCar != null) {
            newCar.ScoreEvent += OnCarScore;
            newCar.CollisionEvent += OnCarCollision;
            newCar.FinishEvent += OnCarFinish;
        } else {
            carsFinished++;
        }
    }

    /// <summary>
    /// Walks from the entrance tile to the map edge, picking on each tile a random side other than
    /// the one entered. Only choices made where more than one side was possible are recorded, which
    /// matches Car taking planned exits only on tiles with more than two sides.
    /// </summary>
    List<Vector2> GetRandomTrajectory(Vector2 firstTilePosition, Vector2 firstSource)
    {
        List<Vector2> result = new List<Vector2>();
        var currentPosition = firstTilePosition;
        var currentTile = map.GetTileAt(firstTilePosition);
        var lastSide = firstSource;
        while (currentTile != null) { 
            var possibleSides = currentTile.GetPossibleSide(lastSide);
            var side = possibleSides[Random.Range(0, possibleSides.Count)];
            if (possibleSides.Count > 1) {
                result.Add(side.side);
            }
            // Leaving through side s leads to the tile at position - s, entered from -s.
            currentPosition -= side.side;
            currentTile = map.GetTileAt(currentPosition);
            lastSide = -side.side;
        }
        return result;
    }

    // Update is called once per frame
    void Update () 
    {
    }
}
