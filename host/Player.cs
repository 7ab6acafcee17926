// The Unity player's part: starts on the scene "Menu", runs frames of fixed length,
// takes clicks by name in place of the mouse and shows the screen as text.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    public const float frameTime = 1 / 30f;

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        RunFrame();
    }

    // One frame; a scene loaded at its end is shown once it has run its first frame, as Unity renders it.
    static void RunFrame()
    {
        int loads = Scenes.loads;
        Engine.RunFrame(frameTime);
        if (Scenes.loads != loads)
            Engine.RunFrame(frameTime);
    }

    public static void Wait(float seconds)
    {
        for (int frames = (int)MathF.Round(seconds / frameTime); frames > 0; frames--)
            Engine.RunFrame(frameTime);
    }

    // Clicks a button in sight, or a traffic light by its tile and side, then runs one frame.
    public static bool Click(string name)
    {
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name && InSight(b));
        var light = Object.FindObjectsOfType<TraficLight>().FirstOrDefault(l => LightName(l) == name);
        if (button != null)
            button.onClick();
        else if (light != null)
            light.OnClick();
        else
            return false;
        RunFrame();
        return true;
    }

    public static string Screen()
    {
        var screen = new StringBuilder("scene " + Scenes.current + "\n");
        foreach (var menu in Object.FindObjectsOfType<Menu>())
            screen.AppendLine("panel " + new[] { menu.startMenu, menu.levelMenu, menu.creditsMenu }.OrderBy(p => Math.Abs(p.position.x)).First().gameObject.name);
        foreach (var text in Object.FindObjectsOfType<Text>().Where(InSight))
            screen.AppendLine("text " + text.gameObject.name + ": " + text.text);
        screen.AppendLine("buttons: " + string.Join(" ", Object.FindObjectsOfType<Button>().Where(InSight).Select(b => b.gameObject.name)));
        foreach (var lightRenderer in Object.FindObjectsOfType<TraficLightRenderer>())
            screen.AppendLine("light " + LightName(lightRenderer.GetComponent<TraficLight>()) + (lightRenderer.greenLight.enabled ? " green" : " red"));
        foreach (var car in Object.FindObjectsOfType<Car>())
            screen.AppendLine("car at " + car.position);
        if (Object.FindObjectsOfType<Explosion>().Any())
            screen.AppendLine("explosion");
        return screen.ToString();
    }

    static string LightName(TraficLight light)
    {
        return light.tile.position.x + "," + light.tile.position.y + Scenes.Compass(light.direction);
    }

    static bool InSight(Component component)
    {
        return Math.Abs(component.transform.position.x) < Scenes.screenWidth / 2;
    }
}
