/*
 * Converts between the flat tile grid and isometric screen space. ToIso rotates by angle, scales y
 * by scaleHeightToWidth and divides by ratio; ToCart undoes those steps.
 */
using UnityEngine;

public class Iso
{
    // Utils for Isometrics
    public static float scaleHeightToWidth = 0.5f;
    public static float ratio = 1.4f;
    public static float angle = 0.7853982f;

    public static Vector2 ToIso(Vector2 vec) 
    {
        float x = Mathf.Cos(angle) * vec.x - Mathf.Sin(angle) * vec.y;
        float y = (Mathf.Sin(angle) * vec.x + Mathf.Cos(angle) * vec.y) * scaleHeightToWidth;
        return new Vector2(x, y) / ratio;
    }

    public static Vector2 ToIsoTile(Vector2 vec) 
    {
        vec = ToIso(vec);
        vec.x -= vec.x % 0.5f; //offset
        vec.y -= vec.y % 0.25f;
        return vec;
    }
    
    public static Vector2 ToCart(Vector2 vec)
    {
        vec.y = vec.y / scaleHeightToWidth;
        return new Vector2(Mathf.Cos(angle) * vec.x + Mathf.Sin(angle) * vec.y, 
                           Mathf.Cos(angle) * vec.y - Mathf.Sin(angle) * vec.x) * ratio;
    }

    public static int GetDepth(Vector2 tile, float height)
    {
        // Larger x + y gives a lower order, drawn behind; on one tile, more height draws on top:
        // (2, 3) gives -500 at height 0 and -499 at height 1.
        return -Mathf.RoundToInt((tile.x + tile.y) * 100 - height);
    }
}
