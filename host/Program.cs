using System;
using UnityEngine;

// The start: builds the scene, then plays the player's input from standard input until it ends or
// the game quits.
Scene.Build();
string line;
while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
{
    Commands.Run(line);
}
