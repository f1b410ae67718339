using System;
using System.IO;
using UnityEngine;

// The start: registers the scenes, opens the saved PlayerPrefs, loads NetworkConnection and plays
// the typed commands until quit or the end of input.
Scenes.Register();
var saves = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tower-stack-example");
Directory.CreateDirectory(saves);
PlayerPrefs.Open(Path.Combine(saves, "PlayerPrefs.txt"));
Engine.LoadScene("NetworkConnection");
Console.WriteLine("scene NetworkConnection; commands: wait SECONDS, tap BUTTON, slide SLIDER VALUE, key escape, scene NAME, network on|off, background on|off, show, show NAME, quit");
string line;
while (!Commands.quit && (line = Console.ReadLine()) != null)
{
    var output = Commands.Run(line);
    if (output != "") Console.WriteLine(output);
}
if (!Commands.quit) Engine.Quit();
