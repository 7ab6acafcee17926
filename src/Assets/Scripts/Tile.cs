/*
 * Holds one grid cell's position, type, map and list of sides, each a direction with an open flag.
 * Sides are compared by exact vector equality: GetPossibleSide lists exits other than the entry,
 * GetSide returns the matching side or null, and HasEntrance reports whether a match exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Tile : MonoBehaviour
{
    public Map map;
    public Vector2 position;
    public int type;
    public List<Side> sides;

    public void Init(int tileType, Map map, Vector2 tilePosition)
    {
        type = tileType;
        this.map = map;
        position = tilePosition;
    }

    public List<Side> GetPossibleSide(Vector2 entrance)
    {
        List<Side> listSide = new List<Side>();
        foreach (Side s in sides)
        {
            if (s.side != entrance)
            {
                listSide.Add(s);
            }
        }
        return listSide;
    }

    public Side GetSide(Vector2 origin)
    {
        foreach (Side s in sides)
        {
            if (s.side == origin)
            {
                return s;
            }
        }
        return null;
    }

    public bool HasEntrance(Vector2 vec)
    {
        foreach (Side s in sides)
        {
            if (s.side == vec)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsSideOpen () {
        return true;
    }

    [Serializable]
    public class Side
    {
        /// <summary>
        /// A direction such as (1, 0); Car reads open to decide whether it may enter through this
        /// side.
        /// </summary>
        public Vector2 side;
        public bool open;
    }
}
