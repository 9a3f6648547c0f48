// Stand-in for the Jenga game server: the console start. Usage: JengaServer --port 8650 [--data FILE]
using System;
using System.Threading;

static class JengaServerProgram
{
	static int Main(string[] args)
	{
		int port = 8650;
		string data = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--data") data = args[i + 1];
			else { Console.Error.WriteLine("usage: JengaServer --port 8650 [--data FILE]"); return 2; }
		}
		JengaServer server = new JengaServer();
		server.Start(port, data);
		Console.WriteLine("Jenga server stand-in on http://127.0.0.1:" + server.Port + "/" + (data != null ? " state: " + data : string.Empty));
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
		stop.WaitOne();
		server.Stop();
		return 0;
	}
}
