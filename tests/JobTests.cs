/*
 * Each test plays one scenario of the game through Player clicks and fixed-length frames, and
 * checks what Player.Screen shows or what the Game, Map, Car and light objects hold. Scenes, the
 * engine loop and PlayerPrefs are static and shared, so the assembly attribute runs the tests one
 * at a time. The constructor gives every test its own prefs file and turns the tutorial off.
 * LoadGame starts a level straight from the Game scene with a fixed random seed, while
 * OpenLevelMenu goes through the menu as a player would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the player does in the game, through the scenes as host/ builds them, played as host/ plays them.
public class JobTests
{
    public JobTests()
    {
        // A new file name per test instance means a highscore saved by one test is never read by
        // the next.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        SceneDataPassing.showTutorial = false;
    }

    // The Game scene on a level, built and not yet started, with a fixed draw.
    static Game LoadGame(string level, int seed, int carsToSpawn)
    {
        // The level must be chosen before the scene loads, because loading reads it.
        SceneDataPassing.levelToLoad = Scenes.Level(level);
        Scenes.Register();
        SceneManager.LoadScene("Game");
        // This first frame builds the scene's objects, so FindObjectsOfType below can find the
        // Game.
        Engine.RunFrame(Player.frameTime);
        // Seeding after the build frame means the draws the tests rely on come from this seed, so
        // the same seed always gives the same cars and routes.
        Random.InitState(seed);
        var game = Object.FindObjectsOfType<Game>().Single();
        game.carsToSpawn = carsToSpawn;
        return game;
    }

    static void WaitUntil(Func<bool> condition)
    {
        // At 1/30 s a frame, 1800 frames is 60 seconds of game time. The condition runs before
        // every frame and once more in the assert, so a condition with side effects must tolerate
        // the extra calls.
        for (int frame = 0; frame < 1800 && !condition(); frame++)
            Player.Wait(Player.frameTime);
        Assert.True(condition());
    }

    static void OpenLevelMenu()
    {
        Player.Start();
        Player.Click("play");
        // One second, or 30 frames, lets the slide finish before a test reads the panel.
        Player.Wait(1);
    }

    [Fact]
    public void MenuSlidesToTheChosenPanelAndBack()
    {
        Player.Start();
        Assert.Same(Object.FindObjectsOfType<CursorDefault>().Single().cursor, Cursor.current);
        Assert.Contains("panel startMenu", Player.Screen());
        Assert.True(Player.Click("play"));
        Player.Wait(1);
        Assert.Contains("panel levelMenu", Player.Screen());
        // Once the level menu has slid in, the camera sits half a screen to the left, to 3
        // decimals.
        Assert.Equal(-Scenes.screenWidth / 2, Object.FindObjectsOfType<FollowCamera>().Single().transform.position.x, 3);
        Assert.True(Player.Click("back"));
        Player.Wait(1);
        Assert.Contains("panel startMenu", Player.Screen());
    }

    [Fact]
    public void LevelButtonShowsItsHighscoreAndOpensItsLevel()
    {
        // The key is the level name. Level1 has no key and shows 0.
        PlayerPrefs.SetInt("Level2", 1234);
        OpenLevelMenu();
        Assert.Contains("text Level1 highscore: 0", Player.Screen());
        Assert.Contains("text Level2 highscore: 1234", Player.Screen());
        Assert.True(Player.Click("Level2"));
        // Click runs a second frame after a scene load, so the Game scene is current at once.
        Assert.StartsWith("scene Game", Player.Screen());
        Assert.Equal("Level2", Object.FindObjectsOfType<Map>().Single().levelFile.name);
        Player.Wait(2);
        Assert.Contains("car at", Player.Screen());
    }

    [Fact]
    public void TutorialHoldsTheCarsUntilStart()
    {
        OpenLevelMenu();
        Player.Click("Level1");
        Player.Wait(3);
        Assert.DoesNotContain("car at", Player.Screen());
        Assert.True(Player.Click("start"));
        Player.Wait(2);
        Assert.Contains("car at", Player.Screen());
        // Once started, no text or button in sight contains "start".
        Assert.DoesNotContain("start", Player.Screen());
    }

    [Fact]
    public void Level2GivesItsTilesDecorationsAndEntrances()
    {
        var map = LoadGame("Level2", 1, 0).map;
        // One more frame after the build frame before the map is read.
        Player.Wait(Player.frameTime);
        // The map is indexed [y, x]. Each letter is the Compass letter of one side, in the tile's
        // own order.
        string Sides(int x, int y) => string.Concat(map.map[y, x].sides.Select(s => Scenes.Compass(s.side)));
        Assert.Equal("NWE", Sides(2, 2));
        Assert.Equal("SW", Sides(4, 2));
        Assert.Equal("NSE", Sides(4, 4));
        Assert.Equal("WE", Sides(5, 4));
        Assert.Null(map.map[0, 0]);
        Assert.Equal(new Vector2(4, 4), map.map[4, 4].position);
        Assert.Equal("road_nse", map.map[4, 4].GetComponent<SpriteRenderer>().sprite.name);
        var decorations = Object.FindObjectsOfType<Decoration>().Select(d => d.GetComponent<SpriteRenderer>().sprite.name + " " + d.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(new[] { "house -499", "house 1", "tree -499", "tree -499", "tree -699" }, decorations.OrderBy(d => d));
        var entrances = map.entrances.Select(e => e.tile.position + " " + e.origin);
        // The order is compared as is. Each origin points from the edge tile into the map, e.g.
        // tile (0, 2) on the left edge has origin (1, 0).
        Assert.Equal(new[] { "(2.0, 0.0) (0.0, 1.0)", "(4.0, 5.0) (0.0, -1.0)", "(0.0, 2.0) (1.0, 0.0)", "(5.0, 4.0) (-1.0, 0.0)" }, entrances);
    }

    [Fact]
    public void CarsComeOverTimeAndFollowTheirRouteOffTheMap()
    {
        var game = LoadGame("Level1", 8, 2);
        // After 1 second only the first of the two cars exists. By 1.7 seconds the second has
        // come.
        Player.Wait(1);
        var car = game.map.cars.Single();
        Assert.Contains(game.map.entrances, e => e.tile == car.currentTile && e.origin == car.origin);
        Player.Wait(0.7f);
        Assert.Equal(2, game.map.cars.Count);
        var tiles = new List<string>();
        WaitUntil(() =>
        {
            tiles.Add(car.currentTile.position.ToString());
            return !game.map.cars.Contains(car);
        });
        // Distinct keeps the order in which tiles were first seen, and it removes the repeats from
        // the frames spent on one tile and from the assert's extra call.
        Assert.Equal(new[] { "(4.0, 2.0)", "(3.0, 2.0)", "(2.0, 2.0)", "(1.0, 2.0)", "(1.0, 3.0)", "(1.0, 4.0)" }, tiles.Distinct());
        WaitUntil(() => game.gameOverMenu.gameObject.activeSelf);
    }

    [Fact]
    public void ACarStopsAtARedLightAndGoesOnWhenItTurnsGreen()
    {
        var game = LoadGame("Level1", 13, 1);
        // The name is the tile x,y plus the side's Compass letter. The first click turns the light
        // red and the second turns it green again.
        Assert.True(Player.Click("1,2W"));
        Assert.Contains("light 1,2W red", Player.Screen());
        Player.Wait(3);
        var car = game.map.cars.Single();
        var waiting = car.position;
        Player.Wait(1);
        // An unchanged position over 30 frames shows the car is standing, on the tile before the
        // light's tile.
        Assert.Equal(waiting, car.position);
        Assert.Equal(new Vector2(0, 2), car.currentTile.position);
        Player.Click("1,2W");
        Assert.Contains("light 1,2W green", Player.Screen());
        Player.Wait(0.5f);
        Assert.Equal(new Vector2(1, 2), car.currentTile.position);
    }

    [Fact]
    public void WaitingCostsPointsAndTheScoreShows()
    {
        var game = LoadGame("Level1", 13, 1);
        Player.Click("1,2W");
        Player.Wait(3);
        Player.Click("1,2W");
        // With seed 13 a 3-second hold scores between 101 and 399, while the 10-second hold below
        // scores exactly 100.
        WaitUntil(() => game.score > 0);
        Player.Wait(Player.frameTime);
        Assert.InRange(game.score, 101, 399);
        Assert.Contains("text score: " + game.score, Player.Screen());
        Assert.Contains("text scoreEffect: +" + game.score, Player.Screen());
        Player.Wait(1.1f);
        // The score effect is gone after 1.1 seconds.
        Assert.DoesNotContain("scoreEffect", Player.Screen());
    }

    [Fact]
    public void ALongWaitStillScores100()
    {
        var game = LoadGame("Level1", 13, 1);
        Player.Click("1,2W");
        Player.Wait(10);
        Player.Click("1,2W");
        WaitUntil(() => game.score > 0);
        Assert.Equal(100, game.score);
    }

    [Fact]
    public void CarsMeetingOnGreenCrashAndTheGameEnds2sLater()
    {
        var game = LoadGame("Level1", 14, 10);
        Player.Click("1,2N");
        Player.Click("1,2S");
        // After clicking N and S on tile 1,2, no light on the screen reads red.
        Assert.DoesNotContain(" red", Player.Screen());
        WaitUntil(() => Player.Screen().Contains("explosion"));
        var cars = game.map.cars.ToList();
        var positions = cars.Select(c => c.position).ToList();
        Player.Wait(1.9f);
        // After the crash every car keeps its position. The game-over menu appears between 1.9 and
        // 2.1 seconds later.
        Assert.Equal(positions, cars.Select(c => c.position));
        Assert.False(game.gameOverMenu.gameObject.activeSelf);
        Player.Wait(0.2f);
        Assert.True(game.gameOverMenu.gameObject.activeSelf);
    }

    [Fact]
    public void GameOverShowsScoreAndKeepsTheHigherHighscore()
    {
        PlayerPrefs.SetInt("Level2", 1000);
        var game = LoadGame("Level2", 2, 1);
        // With seed 2 this run of Level2 scores 400, under the stored 1000, so the shown highscore
        // stays at 1000.
        WaitUntil(() => Player.Screen().Contains("text your score: 400"));
        Assert.Contains("text highscore: 1000", Player.Screen());
        Assert.True(Player.Click("restart"));
        Assert.Contains("text score: 0", Player.Screen());
        Assert.DoesNotContain("your score", Player.Screen());
        // Restart reloads the same level with the score back at 0.
        Assert.Equal("Level2", Object.FindObjectsOfType<Map>().Single().levelFile.name);
    }

    [Fact]
    public void ANewHighscoreIsKeptForTheLevelMenu()
    {
        LoadGame("Level2", 2, 1);
        // The prefs file starts empty here, so 400 becomes the highscore. It is still shown after
        // going through the menu.
        WaitUntil(() => Player.Screen().Contains("text highscore: 400"));
        Assert.True(Player.Click("menu"));
        Player.Click("play");
        Player.Wait(1);
        Assert.Contains("text Level2 highscore: 400", Player.Screen());
    }
}
