/*
 * Drives one car across the tile grid a tile at a time, following one of three path shapes drawn
 * in tile-local coordinates and rotated to the side it entered from. Init sets the start and picks
 * the first exit. Each Update then advances along the path unless a closed side or a nearby car
 * holds it back. Reaching the end moves the car to the next tile, or removes it at the map edge.
 * Time spent held adds up and becomes a score at each tile with more than two sides.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Car : MonoBehaviour
{
    /// <summary>
    /// Minimum gap, in path distance, kept behind the car ahead on the same tile and entry side;
    /// Map.isSpaceAvailable also uses it.
    /// </summary>
    public const float safeAdvancementOtherCar = 0.4f;

    private Map map;

    public float advancement;
    public Vector2 position;
    public Vector2 orientation;
    private bool publicService;

    public float waitTime = 0;
    public bool stopped = false;

    public Tile currentTile;
    /// <summary>
    /// Side the car entered currentTile through; destination is the side it leaves by, and the next
    /// tile lies at currentTile.position - destination.
    /// </summary>
    public Vector2 origin;
    public Vector2 destination;
    private PathTracer straightPath;
    private PathTracer leftPath;
    private PathTracer rightPath;
    private PathTracer currentChosenPath;
    /// <summary>
    /// Planned exits for tiles with more than two sides, consumed from the front.
    /// </summary>
    public List<Vector2> nextDestinations;

    // Score
    private int basePoint = 400;
    private float pointLostPerSecond = 50;

    // Advancement
    private float speedAdvancement = 0.9f;
    private float safeAdvancementTraficLight = 0.2f;

    // Intersection
    private float ratioOffsetRoad = 0.4f;
    /// <summary>
    /// Paths assume entry at x = 0 heading to x = 1 in the lane y = 0.4; the right turn cuts its
    /// corner at (1 - 0.5) * 0.4 = 0.2.
    /// </summary>
    private float rightTurnAlpha = 0.5f;

    // Collision
    public float radiusCollision = 0.12f;

    #region Event
    // Score
    public delegate void ScoreHandler(Car car, int score);
    public event ScoreHandler ScoreEvent;
    
    // Collision
    public delegate void CollisionHandler(Car car, Car secondCar);
    public event CollisionHandler CollisionEvent;

    // Finished
    public delegate void FinishHandler(Car car);
    public event FinishHandler FinishEvent;
    #endregion
    
    #region Initialization
    /// <summary>
    /// Called by Map.AddCar; ChooseDestination must run before UpdatePosition, which reads the
    /// chosen path.
    /// </summary>
    public void Init(Tile initialTile, Vector2 initialOrigin, List<Vector2> nextDestinations, bool publicService)
    {
        currentTile = initialTile;
        origin = initialOrigin;
        this.nextDestinations = nextDestinations;
        this.publicService = publicService;

        map = GetComponentInParent<Map>();
        straightPath = new PathTracer(new PathTracer.Point[] {new PathTracer.Point(new Vector2(0, ratioOffsetRoad), Vector2.right), new PathTracer.Point(new Vector2(1, ratioOffsetRoad), Vector2.zero)});
        // Left turn runs (0, 0.4), (0.4, 0.4), (0.6, 0.6), (0.6, 1); the right turn below ends at
        // (0.4, 0), which makes it the shortest path. Every shape ends on a zero orientation.
        leftPath = new PathTracer(new PathTracer.Point[] {new PathTracer.Point(new Vector2(0, ratioOffsetRoad), Vector2.right), new PathTracer.Point(new Vector2(ratioOffsetRoad, ratioOffsetRoad), Vector2.up + Vector2.right), new PathTracer.Point(new Vector2(1 - ratioOffsetRoad, 1 - ratioOffsetRoad), Vector2.up), new PathTracer.Point(new Vector2(1 - ratioOffsetRoad, 1), Vector2.zero)});
        rightPath = new PathTracer(new PathTracer.Point[] {new PathTracer.Point(new Vector2(0, ratioOffsetRoad), Vector2.right), new PathTracer.Point(new Vector2((1f - rightTurnAlpha) * ratioOffsetRoad, ratioOffsetRoad), Vector2.right + Vector2.down), new PathTracer.Point(new Vector2(ratioOffsetRoad, (1f - rightTurnAlpha) * ratioOffsetRoad), Vector2.down), new PathTracer.Point(new Vector2(ratioOffsetRoad, 0), Vector2.zero)});
        ChooseDestination();
        UpdatePosition();
    }

    void Remove()
    {
        map.RemoveCar(this);
    }
    #endregion

    #region MonoBehaviour
    void Update()
    {
        if (stopped)
        {
            return;
        }
        else
        {
            float addAdvancement = speedAdvancement * Time.deltaTime;

            Vector2 backTile = currentTile.position - destination;
            Tile backOpenTile = map.GetTileAt(backTile);

            // In the last 0.2 of the path, a closed entry side on the next tile holds the car and
            // counts as waiting; at the map edge there is no such check.
            if (advancement > currentChosenPath.GetDistance() - safeAdvancementTraficLight && backOpenTile != null)
            {
                Tile.Side backTileSide = backOpenTile.GetSide(-destination);
                if (!backTileSide.open)
                {
                    waitTime += Time.deltaTime;
                    return;
                }
            }

            // A car ahead on the same tile, from the same side and closer than
            // safeAdvancementOtherCar, holds this one without adding to waitTime.
            List<Car> sameTileSameOrigin = map.GetCars(currentTile, origin);
            foreach (Car otherCar in sameTileSameOrigin)
            {
                if (advancement < otherCar.advancement && otherCar.advancement < advancement + safeAdvancementOtherCar)
                {
                    // That's going to be dangerous
                    return;
                }
            }

            // How far the safety gap reaches into the next tile: path length 1 at advancement 0.8
            // gives 0.2, so a car that entered the next tile from the same side and is under 0.2
            // along holds this one.
            float totalAdvancementUntilEndTile = advancement + safeAdvancementOtherCar - currentChosenPath.GetDistance();
            if (totalAdvancementUntilEndTile > 0)
            {
                List<Car> sameDestinationTile = map.GetCars(backOpenTile, -destination);
                foreach (Car otherCar in sameDestinationTile)
                {
                    if (otherCar.advancement < totalAdvancementUntilEndTile)
                    {
                        // That's going to be dangerous
                        waitTime += Time.deltaTime;
                        return;
                    }
                }
            }

            advancement += addAdvancement;
            
            // The next tile starts at advancement 0, so any overshoot is dropped; at the map edge
            // the car is removed, but the lines below still run this frame.
            if (advancement > currentChosenPath.GetDistance())
            {
                OnFinishTile();
            }

            SetRelativeOrientation(currentChosenPath.GetOrientation(advancement));
            UpdatePosition();
            Car carCollide = map.IsColliding(this);
            if (carCollide != null && CollisionEvent != null)
            {
                CollisionEvent(this, carCollide);
            }
        }
    }

    void OnFinishTile()
    {
        // waitTime is not reset on other tiles, so it covers every hold since the last scoring
        // tile.
        if (currentTile.sides.Count > 2 && ScoreEvent != null)
        {
            ScoreEvent(this, CalculateAndResetScore());
        }

        Vector2 nextTile = currentTile.position - destination;
        Tile nextOpenTile = map.GetTileAt(nextTile);

        if (nextOpenTile == null)
        {
            if (FinishEvent != null)
                FinishEvent(this);
            Remove();
        }
        else
        {
            origin = -destination;
            currentTile = map.GetTileAt(nextTile);
            ChooseDestination();
            advancement = 0;
        }
    }

    /// <summary>
    /// Example: 3 s waited gives 400 - 3 * 50 = 250, or 800 - 3 * 100 = 500 for a public-service
    /// car; the result never goes below 100.
    /// </summary>
    int CalculateAndResetScore()
    {
        int score = basePoint;
        float rate = pointLostPerSecond;
        if (publicService)
        {
            score *= 2;
            rate *= 2;
        }
        int calculatedScore = System.Math.Max(100, Mathf.FloorToInt(score - waitTime * rate));
        waitTime = 0;
        return calculatedScore;
    }
    #endregion

    void ChooseDestination()
    {
        // A pick equal to the entry side is drawn again; for a planned exit, that pick is still
        // consumed.
        do
        {
            if (nextDestinations.Count > 0 && currentTile.sides.Count > 2)
            {
                destination = nextDestinations[0];
                nextDestinations.RemoveAt(0);
            }
            else
            {
                if (currentTile.sides.Count == 1)
                {
                    throw new UnityException("Side count can't be 1");
                }
                destination = currentTile.sides[Random.Range(0, currentTile.sides.Count)].side;
            }
        } while (destination == origin);

        // Signed angle from origin to -destination: 0 is straight, -90 is right, anything else is
        // left. Example: origin (1, 0) and destination (0, 1) give cross z = 1 * -1 = -1 and angle
        // 90, so -90 and the right path.
        float angle = Vector2.Angle(origin, -destination);
        int cross = (int) (Mathf.Sign(Vector3.Cross(origin, -destination).z) * angle);

        if (cross == 0)
        {
            currentChosenPath = straightPath;
        }
        else if (cross == -90)
        {
            currentChosenPath = rightPath;
        }
        else
        {
            currentChosenPath = leftPath;
        }
    }

    void SetRelativeOrientation(Vector2 vec)
    {
        orientation = RotateFromOrigin(vec);
    }

    void UpdatePosition()
    {
        Vector2 pathPosition = currentChosenPath.GetPosition(advancement);

        // Path coordinates lie in the tile's unit square; subtracting (0.5, 0.5) centres them
        // before rotating.
        Vector2 relativePosition = RotateFromOrigin(-Vector2.one/2 +  pathPosition);

        position = currentTile.position + relativePosition;
    }

    // Because all paths are done by replicating calculus and draw from east to west, we need to rotate the orientation
    // at the end dependng on the origin
    Vector2 RotateFromOrigin(Vector2 vec)
    {
        // Only swaps and negations, so orientations stay among CarRenderer's nine keys; for
        // example, origin (0, 1) turns (1, 0) into (0, 1).
        if (origin.x == 1)
        {
            // North -> no rotation needed
        }
        else if (origin.x == -1)
        {
            // South
            vec.x *= -1;
            vec.y *= -1;
        }
        else if (origin.y == 1)
        {
            // West
            var x = vec.x;
            vec.x = -vec.y;
            vec.y = x;
        }
        else
        {
            // East
            var x = vec.x;
            vec.x = vec.y;
            vec.y = -x;
        }
            
        return vec;
    }
}
