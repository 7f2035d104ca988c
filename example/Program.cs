// The start: does the engine's part for the main scene ("Scene_Main"), runs the frame loop for the
// seconds given on the command line (default 5) and prints the log as it goes.
//   dotnet run --project example -- [seconds]
using System.Globalization;
using UnityEngine;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
Host.Rethrow = false;
MainScene.Build();
Host.Run(seconds);
PlayerPrefs.Save();
