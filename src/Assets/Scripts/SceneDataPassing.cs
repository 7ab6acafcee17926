/*
 * Static values that Map.Awake reads for the level and Game.Start for the tutorial.
 */
using UnityEngine;

public class SceneDataPassing : MonoBehaviour {

    public static TextAsset levelToLoad;
    public static bool showTutorial;
}
