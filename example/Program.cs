// The game's start. This example plays the engine's part: it builds the scene, starts it and reads
// commands (click, drag, wait, show) from standard input until the input ends. With the argument
// "integrations" it prints what each ad-network integration reports to the Traceback core instead.
using System;
using UnityEngine;

if (args.Length > 0 && args[0] == "integrations") {
    foreach (var integration in Integrations.All()) {
        Console.WriteLine("{0} ({1} {2}): {3}; iOS class '{4}', Android class '{5}'", integration.GetIntegrationName(),
            integration.GetIntegrationDisplayName(), integration.GetIntegrationVersion(), string.Join(", ", integration.GetDependencies()),
            integration.GetiOSClassName(), integration.GetAndroidClassName());
    }
    return;
}

var scene = new GameScene();
scene.Start();
for (string line; (line = Console.ReadLine()) != null;) {
    try {
        scene.Command(line);
    } catch (Exception e) {
        Console.WriteLine(e);
    }
}
Engine.Quit();
