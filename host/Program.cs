// The start: the host plays the engine's part. It builds the first scene, runs the frames and
// takes the player's typed commands, one a line, until the game quits or the input ends.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Engine.Echo = true;
        Scenes.Register();
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DEVICE_OFFLINE")))
            Application.internetReachability = NetworkReachability.NotReachable;
        Player player = new Player(Console.Out);
        player.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            if (!player.Do(line))
                break;
        }
    }
}
