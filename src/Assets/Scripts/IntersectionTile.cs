using UnityEngine;

/// <summary>
/// Carries no logic; Start and Update are empty.
/// </summary>
public class IntersectionTile : MonoBehaviour {

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
    }
}
