// The start: loads the Main scene (trial edition) and answers typed input, one line at a time:
//   click <overlay|link1|link2|movie1..movie3>   slider <bgm|se> <0..100>   wait <seconds>
// Frames run at 60 a second. After each line it prints what the scene shows.
using System;
using System.Globalization;
using UnityEngine;

const float FrameTime = 1f / 60f;

var scene = MainScene.Load();
StandIn.Step(FrameTime);
Console.WriteLine(MainScene.Describe(scene));

string line;
while ((line = Console.ReadLine()) != null)
{
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;

	float number = 0;
	bool hasNumber = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
	switch (words[0])
	{
		case "click" when words.Length == 2:
			if (!MainScene.Click(scene, words[1])) Console.WriteLine($"no button named '{words[1]}'");
			break;
		case "slider" when words.Length == 3 && hasNumber:
			if (!MainScene.MoveSlider(scene, words[1], number)) Console.WriteLine($"no slider named '{words[1]}'");
			break;
		case "wait" when words.Length == 2 && hasNumber:
			for (int i = 1; i < number / FrameTime; i++) StandIn.Step(FrameTime);
			break;
		default:
			Console.WriteLine("input: click <name> | slider <name> <value> | wait <seconds>");
			continue;
	}
	StandIn.Step(FrameTime);
	Console.WriteLine(MainScene.Describe(scene));
}
