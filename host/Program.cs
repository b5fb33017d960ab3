// The start: loads the scene "gameplay" and plays the commands typed on standard input.
using System;
using UnityEngine;

GameplayScene.Register();
Engine.LoadScene(GameplayScene.Build);
var commands = new Commands(Console.Out);
commands.Frames(15);
string line;
while ((line = Console.ReadLine()) != null && commands.Run(line))
{
}
