// The start: does what Unity's player does for the game (loads level 0, runs the frames) and feeds it a script of input.
// Usage: JengaHost [--data DIR] [--server URL] [SCRIPT]; commands one per line (SCRIPT or standard input):
// frames N | wait SECONDS | tap X Y | drag X1 Y1 X2 Y2 [FRAMES] | pinch X Y D1 D2 [FRAMES] | key escape|menu | type TEXT | url nm-jenga://... | screen | quit
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class JengaHost
{
	const int SettleFrames = 2;
	static int urlsShown, soundsShown;

	static int Main(string[] args) { return Run(args, null, Console.Out); }

	public static void RegisterScenes() { Scenes.Register(); }

	// A fresh engine on the data folder, with level 0 loaded (its objects' Start runs on the next frame).
	public static void Boot(string dataFolder)
	{
		EngineRuntime.Reset(dataFolder);
		urlsShown = soundsShown = 0;
		RegisterScenes();
		Application.LoadLevel(0);
		EngineRuntime.Step();
	}

	public static int Run(string[] args, TextReader script, TextWriter output)
	{
		string data = Path.Combine(Directory.GetCurrentDirectory(), "data-jenga"), file = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--server" && i + 1 < args.Length) System.Environment.SetEnvironmentVariable("JENGA_SERVER", args[++i]);
			else if (file == null && !args[i].StartsWith("--")) file = args[i];
			else
			{
				output.WriteLine("usage: JengaHost [--data DIR] [--server URL] [SCRIPT]");
				return 2;
			}
		}
		if (script == null && file != null && !File.Exists(file))
		{
			output.WriteLine("no such script: " + file);
			return 2;
		}
		TextReader reader = script ?? (file != null ? File.OpenText(file) : Console.In);
		EngineRuntime.EchoLog = true;
		Boot(data);
		string line;
		bool running = true;
		while (running && (line = reader.ReadLine()) != null)
			running = Execute(line, output);
		if (running) Quit();
		output.Flush();
		return 0;
	}

	// Runs one command; false once the application has quit.
	public static bool Execute(string commandLine, TextWriter output)
	{
		string cmd = commandLine.Trim();
		if (cmd.Length == 0 || cmd.StartsWith("#")) return true;
		output.WriteLine("> " + cmd);
		string[] p = cmd.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (p[0])
			{
				case "frames": EngineRuntime.Frames(int.Parse(p[1], CultureInfo.InvariantCulture)); break;
				case "wait": EngineRuntime.StepFor(Number(p[1])); break;
				case "tap": EngineRuntime.Tap(Number(p[1]), Number(p[2])); Consume(); break;
				case "drag":
					EngineRuntime.Drag(Number(p[1]), Number(p[2]), Number(p[3]), Number(p[4]), p.Length > 5 ? int.Parse(p[5], CultureInfo.InvariantCulture) : 10);
					Consume();
					break;
				case "pinch":
					EngineRuntime.Pinch(Number(p[1]), Number(p[2]), Number(p[3]), Number(p[4]), p.Length > 5 ? int.Parse(p[5], CultureInfo.InvariantCulture) : 10);
					Consume();
					break;
				case "key":
					if (p[1] != "escape" && p[1] != "menu") throw new FormatException();
					EngineRuntime.Key(p[1] == "menu" ? KeyCode.Menu : KeyCode.Escape);
					Consume();
					break;
				case "type":
					string text = cmd.Substring(4).Trim();	// "TEXT" in double quotes keeps its spaces
					EngineRuntime.KeyboardText(text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text);
					EngineRuntime.Frames(SettleFrames);
					break;
				case "url": SysInfoLibPlugin.SI_QueueOpenURLReq(p[1]); break;
				case "screen":
					output.WriteLine("--- screen: frame " + EngineRuntime.Frame + ", level " + Application.loadedLevel + " (" + Application.loadedLevelName + ") ---");
					output.Write(FrameRecorder.Dump());
					// what the OS and the speaker got since the last dump (nothing draws them)
					for (; urlsShown < EngineRuntime.OpenedUrls.Count; urlsShown++) output.WriteLine("opened url  " + EngineRuntime.OpenedUrls[urlsShown]);
					if (soundsShown < FrameRecorder.Sounds.Count) output.WriteLine("sounds  " + string.Join("  ", FrameRecorder.Sounds.GetRange(soundsShown, FrameRecorder.Sounds.Count - soundsShown)));
					soundsShown = FrameRecorder.Sounds.Count;
					output.WriteLine("---");
					break;
				case "quit": Quit(); return false;
				default: throw new FormatException();
			}
		}
		catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
		{
			output.WriteLine("bad command: " + cmd + " (frames N | wait SECONDS | tap X Y | drag X1 Y1 X2 Y2 [FRAMES] | pinch X Y D1 D2 [FRAMES] | key escape|menu | type TEXT | url URL | screen | quit)");
		}
		if (EngineRuntime.QuitRequested)
		{
			output.WriteLine("(the application quit)");
			return false;
		}
		return true;
	}

	// Steps until the queued input has reached the game, then a few frames for it to act.
	static void Consume()
	{
		while (EngineRuntime.InputPending && !EngineRuntime.QuitRequested) EngineRuntime.Step();
		EngineRuntime.Frames(SettleFrames);
	}

	// What the OS tells an app that is closed: sent to the background, then quit.
	static void Quit()
	{
		if (EngineRuntime.QuitRequested) return;
		EngineRuntime.ApplicationPause(true);
		Application.Quit();
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
