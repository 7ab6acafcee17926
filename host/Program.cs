// Starts the game as the Unity player would, and plays it with typed commands, one a line:
// click NAME, wait SECONDS, quit.
using System;
using System.Globalization;

Player.Start();
Console.Write(Player.Screen());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    var words = line.Trim().Split(' ', 2);
    if (words[0] == "click" && words.Length == 2)
    {
        if (!Player.Click(words[1]))
        {
            Console.WriteLine(words[1] + " is not on the screen");
            continue;
        }
    }
    else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        Player.Wait(seconds);
    }
    else
    {
        Console.WriteLine("commands: click NAME, wait SECONDS, quit");
        continue;
    }
    Console.Write(Player.Screen());
}
