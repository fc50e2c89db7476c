using System;
using UnityEngine;

// The start: sets what the player would, builds the scene and reads one command a line.
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--data": Application.persistentDataPath = args[++i]; break;
        case "--editor": Application.isEditor = true; break;
        case "--os": SystemInfo.operatingSystem = args[++i]; break;
        default:
            Console.WriteLine("options: --data DIR, --editor, --os TEXT");
            return 1;
    }
}

Console.WriteLine(Scene.Commands);
var scene = Scene.Build();
Console.Write(scene.Look());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0) continue;
    Console.Write(scene.Do(line));
}
return 0;
