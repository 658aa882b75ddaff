// The start: plays the host's part. Reads swipes and button clicks from standard input and prints
// what the screen would show after each line.
using System;
using System.Linq;
using UnityEngine;

PlayerPrefs.Open("playerprefs.txt");
MainScene.Load(args.Length > 0 ? int.Parse(args[0]) : 4);
Host.Frame();
Print();
string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line == "left" || line == "right" || line == "up" || line == "down") MainScene.Swipe(line);
    else if (!MainScene.Click(line)) Console.WriteLine("unknown: " + line + " (left, right, up, down or Type.Method)");
    Print();
}

static void Print()
{
    int[,] cells = MainScene.Board();
    for (int row = 0; row < cells.GetLength(0); row++)
        Console.WriteLine(string.Concat(Enumerable.Range(0, cells.GetLength(1)).Select(col => (cells[row, col] == 0 ? "." : cells[row, col].ToString()).PadLeft(7))));
    Game game = MainScene.Get<Game>();
    Console.WriteLine("Score " + game.Score.text + "   Best " + game.Best.text);
    Console.WriteLine("Panels: " + string.Join(", ", Host.Components.Where(c => c.GetType().Name.StartsWith("Menu_") && c.gameObject.activeSelf).Select(c => c.GetType().Name)));
    Console.WriteLine("Sound: " + (AudioListener.pause ? "off" : "on"));
    Console.WriteLine();
}
