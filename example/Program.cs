// The program's start: Unity's player. Saves go to ./save; commands come from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Host.RegisterAll();
        Host.Start();
        string line;
        while (!Host.QuitTyped && !EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Host.Execute(line));
        if (EngineLoop.QuitRequested) Console.WriteLine("Application.Quit");
    }
}
