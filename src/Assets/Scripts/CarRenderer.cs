/*
 * Draws a Car each frame by picking one of eight directional sprites from the car's orientation.
 * It sets the sorting order from Iso.GetDepth and moves the transform to the car's isometric
 * screen position, lowered slightly by an offset that depends on the sprite. Init must run after
 * Car.Init, since it reads the car's position at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarRenderer : MonoBehaviour
{

    private const float offsetHeightDiagonaleSprite = 0.08f;
    private const float offsetHeightStraightSprite = 0.04f;

    private Car car;
    private SpriteRenderer spriteRenderer;

    private Dictionary<Vector2, Sprite> faces;
    public CarSpriteData spriteData;
    
    [Serializable]
    public class CarSpriteData {
        public Sprite spriteNorth;
        public Sprite spriteNorthEast;
        public Sprite spriteEast;
        public Sprite spriteSouthEast;
        public Sprite spriteSouth;
        public Sprite spriteSouthWest;
        public Sprite spriteWest;
        public Sprite spriteNorthWest;
    }

    public void Init(CarSpriteData spriteData)
    {
        this.spriteData = spriteData;
        car = GetComponent<Car>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Same idea as this : https://answers.unity3d.com/questions/527401/sprite-direction.html
        faces = new Dictionary<Vector2, Sprite>();
        // Keys are the orientation vectors Car produces, with components -1, 0 or 1; the lookup in
        // Update requires car.orientation to equal one of these nine.
        faces.Add(Vector2.up, this.spriteData.spriteNorth);
        faces.Add(Vector2.up + Vector2.right, this.spriteData.spriteNorthEast);
        faces.Add(Vector2.right, this.spriteData.spriteEast);
        faces.Add(Vector2.right + Vector2.down, this.spriteData.spriteSouthEast);
        faces.Add(Vector2.down, this.spriteData.spriteSouth);
        faces.Add(Vector2.down + Vector2.left, this.spriteData.spriteSouthWest);
        faces.Add(Vector2.left, this.spriteData.spriteWest);
        faces.Add(Vector2.left + Vector2.up, this.spriteData.spriteNorthWest);
        // Vector2.zero is the orientation a car has at the end of any path.
        faces.Add(Vector2.zero, this.spriteData.spriteEast); //Hack

        UpdatePosition();
    }

    void Update()
    {
        spriteRenderer.sprite = faces[car.orientation];
        spriteRenderer.sortingOrder = Iso.GetDepth(car.position, 0.5f);
        UpdatePosition();
    }

    public void UpdatePosition()
    {
        Vector2 truePosition = Iso.ToIso(car.position);
        // Unit-length orientations (north, east, south, west) get the 0.08 offset; diagonals,
        // about 1.41 long, and zero get 0.04.
        if (car.orientation.magnitude == 1)
        {
            truePosition -= Vector2.up * offsetHeightDiagonaleSprite;
        }
        else
        {
            truePosition -= Vector2.up * offsetHeightStraightSprite;
        }
        transform.position = truePosition;
    }
}
