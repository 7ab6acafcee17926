// Builds the scenes "Menu" and "Game" in code, as their Unity scene files would, for the stand-in's SceneManager.
// All art is missing: every Sprite and Texture2D is a blank placeholder with the name the scripts ask for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Stands in for Unity's UI button: what a click calls.
public class Button : Behaviour
{
    /// <summary>
    /// Player.Click calls this delegate directly, so a button whose onClick was never set throws a
    /// NullReferenceException; every button made through AddButton gets one.
    /// </summary>
    public Action onClick;
}

/// <summary>
/// Register has to run before the first SceneManager.LoadScene takes effect: Engine looks up the
/// builder by scene name at the end of a frame, and a name with no builder throws
/// KeyNotFoundException.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Player.InSight counts a component as visible when |x| &lt; screenWidth / 2 = 400; the menu
    /// panels sit at -800, 0 and 800, so while the container is at x 0 only the children of
    /// startMenu are on screen.
    /// </summary>
    public const float screenWidth = 800;

    /// <summary>
    /// Set by each builder as it starts; Player.Screen prints it as its first line.
    /// </summary>
    public static string current;
    /// <summary>
    /// Incremented by each build; Player.RunFrame compares it across a frame and runs one more
    /// frame when it changed, so the new scene's Start methods have run before the screen is
    /// printed.
    /// </summary>
    public static int loads;

    // A side s joins a tile at p to the tile at p - s; the letters name the map's edges as Map.Start does.
    static readonly Dictionary<char, Vector2> compass = new Dictionary<char, Vector2> { ['n'] = Vector2.up, ['s'] = Vector2.down, ['w'] = Vector2.right, ['e'] = Vector2.left };
    /// <summary>
    /// The letters after "road_" name the tile's sides, which TilePrefab reads. This list gives
    /// both the prefab names in Map.prefabsData and, followed by decorations, the order of the
    /// TileAtlas sprites.
    /// </summary>
    static readonly string[] roads = { "road_ns", "road_we", "road_sw", "road_nwe", "road_nse", "road_nswe" };
    static readonly string[] decorations = { "house", "tree" };

    public static void Register()
    {
        SceneManager.builders["Menu"] = BuildMenu;
        SceneManager.builders["Game"] = BuildGame;
    }

    /// <summary>
    /// Reverse lookup of the dictionary: Vector2.right gives 'w', returned as 'W', so Player names
    /// a light facing right on tile (2, 3) "2,3W". A vector that is not one of the four unit sides
    /// makes First throw InvalidOperationException.
    /// </summary>
    public static char Compass(Vector2 side)
    {
        return char.ToUpper(compass.First(c => c.Value == side).Key);
    }

    // The level files, TextAssets named after their files.
    public static TextAsset Level(string name)
    {
        // The name must match an embedded resource exactly; with no match the stream is null and
        // the StreamReader constructor throws ArgumentNullException.
        using var stream = typeof(Scenes).Assembly.GetManifestResourceStream(name);
        return new TextAsset(new StreamReader(stream).ReadToEnd()) { name = name };
    }

    /// <summary>
    /// Runs inside Engine.LoadScene while its loading flag is set, so no Awake fires while fields
    /// are still being filled in; the active objects wake only after the builder returns, which is
    /// why the order of the assignments below does not matter to Awake.
    /// </summary>
    static void BuildMenu()
    {
        current = "Menu";
        loads++;
        var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        var container = Make("container", canvas, typeof(RectTransform)).GetComponent<RectTransform>();
        var menu = Make("Menu", canvas, typeof(Menu)).GetComponent<Menu>();
        menu.speed = 2000;
        // The camera is a root object, not a child of the canvas.
        menu.cameraWatch = Make("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        menu.container = container;
        // The panels are one screen width apart: start at 0, level to the right at 800, credits to
        // the left at -800.
        menu.startMenu = Panel("startMenu", container, 0);
        menu.levelMenu = Panel("levelMenu", container, screenWidth);
        menu.creditsMenu = Panel("creditsMenu", container, -screenWidth);
        AddButton("play", menu.startMenu, () => menu.SetActiveMenu(menu.levelMenu));
        AddButton("credits", menu.startMenu, () => menu.SetActiveMenu(menu.creditsMenu));
        // Two buttons are named "back"; Player.Click takes the first one in sight, so only the
        // back button of the panel on screen can be clicked.
        AddButton("back", menu.levelMenu, () => menu.SetActiveMenu(menu.startMenu));
        AddButton("back", menu.creditsMenu, () => menu.SetActiveMenu(menu.startMenu));
        Label("credits", menu.creditsMenu, "A small isometric traffic game.");
        // Only Level1 is set to show the tutorial.
        LevelEntry("Level1", true, menu.levelMenu);
        LevelEntry("Level2", false, menu.levelMenu);
        Make("Cursor", null, typeof(CursorDefault)).GetComponent<CursorDefault>().cursor = new Texture2D { name = "cursor" };
        var background = Make("background", null, typeof(SpriteRenderer), typeof(FollowCamera)).GetComponent<FollowCamera>();
        background.cameraToFollow = container.gameObject;
        background.ratioSpeed = 0.5f;
    }

    static void BuildGame()
    {
        current = "Game";
        loads++;
        // An inactive root: every prefab below it is inactive in the hierarchy, so Engine never
        // wakes, starts or updates it and FindObjectsOfType skips it. Object.Instantiate clones
        // with no parent and keeps each object's own active flag, so a copy of a prefab here is
        // active and wakes at once.
        var prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var game = Make("Game", null, typeof(Game)).GetComponent<Game>();
        game.carsToSpawn = 10;
        var map = Make("Map", game.transform, typeof(Map)).GetComponent<Map>();
        map.levelFile = Level("Level1");
        map.carPrefab = Make("Car", prefabs, typeof(Car), typeof(CarRenderer), typeof(SpriteRenderer));
        map.carSprites = new[] { CarSprites("car"), CarSprites("truck") };
        map.publicCarSprites = new[] { CarSprites("ambulance") };
        map.decorationPrefab = Make("Decoration", prefabs, typeof(Decoration), typeof(SpriteRenderer));
        // Pairs each road name with the tile prefab built for it.
        map.prefabsData = roads.Select(road => new Map.PrefabData(road, TilePrefab(road, prefabs))).ToList();
        // Eight blank sprites, the six roads then the two decorations, each named after its entry.
        Make("TileAtlas", null, typeof(TileAtlas)).GetComponent<TileAtlas>().sprites = roads.Concat(decorations).Select(Blank).ToArray();

        var canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        var scoreText = Make("score", canvas, typeof(RectTransform), typeof(Text), typeof(ScoreText)).GetComponent<ScoreText>();
        scoreText.game = game;
        scoreText.text = scoreText.GetComponent<Text>();

        var tutorial = game.tutorialPanel = Make("tutorialPanel", canvas, typeof(RectTransform));
        Label("help", tutorial.transform, "Click a traffic light to switch it, so that the cars cross without crashing.");
        // The start button hides the tutorial panel before calling Game.StartGame.
        AddButton("start", tutorial.transform, () => { tutorial.SetActive(false); game.StartGame(); });
        tutorial.SetActive(false);

        // The game-over menu carries its own Canvas, and it is that component, not the GameObject,
        // that Game receives below.
        var gameOver = Make("gameOverMenu", canvas, typeof(RectTransform), typeof(Canvas), typeof(GameOverMenu));
        var gameOverMenu = gameOver.GetComponent<GameOverMenu>();
        gameOverMenu.game = game;
        gameOverMenu.score = Label("your score", gameOver.transform, "");
        gameOverMenu.highscore = Label("highscore", gameOver.transform, "");
        AddButton("menu", gameOver.transform, gameOverMenu.GoBackToLevelMenu);
        AddButton("restart", gameOver.transform, gameOverMenu.RestartLevel);
        // Deactivated right after GameOverMenu is attached; since the scene is still loading, its
        // Awake waits until the build ends and is then skipped while the object stays inactive,
        // until a later SetActive(true) wakes it.
        gameOver.SetActive(false);
        game.gameOverMenu = gameOver.GetComponent<Canvas>();

        // The score effect lives under the inactive prefabs root and is set to disappear after one
        // second.
        var scoreEffect = Make("scoreEffect", prefabs, typeof(RectTransform), typeof(ScoreEffect), typeof(Text), typeof(Animator)).GetComponent<ScoreEffect>();
        scoreEffect.text = scoreEffect.GetComponent<Text>();
        scoreEffect.timeBeforeDisappear = 1;
        game.scoreEffectPrefab = scoreEffect.gameObject;
        game.explosionPrefab = Make("explosion", prefabs, typeof(Explosion), typeof(SpriteRenderer), typeof(Animator));
        game.explosionPrefab.GetComponent<SpriteRenderer>().sprite = Blank("explosion");
    }

    // A road tile; one of three or four sides is an intersection, with a traffic light for each side.
    static GameObject TilePrefab(string road, Transform prefabs)
    {
        var prefab = Make(road, prefabs, typeof(Tile), typeof(TileRenderer), typeof(SpriteRenderer));
        var tile = prefab.GetComponent<Tile>();
        // For "road_sw" the two letters give two open sides and the method returns a plain tile.
        // For "road_nse" there are three letters, so n and s (y ≠ 0) are closed, e (y = 0) is
        // open, and the tile gets an IntersectionTile and three traffic lights.
        var letters = road.Substring("road_".Length);
        tile.sides = letters.Select(c => new Tile.Side { side = compass[c], open = letters.Length < 3 || compass[c].y == 0 }).ToList();
        if (letters.Length < 3)
            return prefab;
        prefab.AddComponent(typeof(IntersectionTile));
        foreach (var side in tile.sides)
        {
            // One light per side, under the tile prefab; its direction is the side vector, which
            // Player turns into the light's name through Compass.
            var light = Make("traficLight", prefab.transform, typeof(TraficLight), typeof(TraficLightRenderer));
            light.GetComponent<TraficLight>().direction = side.side;
            var lightRenderer = light.GetComponent<TraficLightRenderer>();
            // Both lamps get blank sprites named red_light and green_light; Player reads only
            // greenLight.enabled to print green or red.
            lightRenderer.redLight = Lamp("red", light.transform);
            lightRenderer.greenLight = Lamp("green", light.transform);
        }
        return prefab;
    }

    static SpriteRenderer Lamp(string colour, Transform light)
    {
        var lamp = Make(colour, light, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        lamp.sprite = Blank(colour + "_light");
        return lamp;
    }

    /// <summary>
    /// Fills every public field of CarSpriteData by reflection with a blank sprite named model plus
    /// "_" plus the field's name, for example "truck_" and then the field name; a public field that
    /// cannot hold a Sprite makes SetValue throw ArgumentException.
    /// </summary>
    static CarRenderer.CarSpriteData CarSprites(string model)
    {
        var data = new CarRenderer.CarSpriteData();
        foreach (var field in typeof(CarRenderer.CarSpriteData).GetFields())
            field.SetValue(data, Blank(model + "_" + field.Name));
        return data;
    }

    static void LevelEntry(string level, bool showTutorial, Transform panel)
    {
        // The entry and its button both carry the level's name, so "click Level1" on the level
        // panel calls MenuLevel.OnClickPlay.
        var entry = Make(level, panel, typeof(RectTransform), typeof(MenuLevel)).GetComponent<MenuLevel>();
        entry.levelFile = Level(level);
        entry.showTutorial = showTutorial;
        entry.highscore = Label(level + " highscore", entry.transform, "");
        AddButton(level, entry.transform, entry.OnClickPlay);
    }

    static RectTransform Panel(string name, Transform container, float x)
    {
        var panel = Make(name, container, typeof(RectTransform)).GetComponent<RectTransform>();
        // The position is local to the container, so moving the container slides all three panels
        // together.
        panel.localPosition = new Vector3(x, 0, 0);
        return panel;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static void AddButton(string name, Transform parent, Action onClick)
    {
        Make(name, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick = onClick;
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var gameObject = new GameObject(name, components);
        // Setting the parent keeps the world position, which for a new object is the origin, so a
        // child of the panel at x 800 would get local x -800 and sit at world 0; the reset below
        // puts it at its parent's position, here x 800, out of sight.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = default;
        return gameObject;
    }

    static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }
}
