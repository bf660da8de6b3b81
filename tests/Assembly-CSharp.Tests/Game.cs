using System.Diagnostics;

// Starts the game the way a person does: the built host as a process with its own save folder, fed typed commands.
public sealed class Game : IDisposable
{
	public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "coinpusher-" + Guid.NewGuid().ToString("N"));

	// The scene the host starts on instead of "Loading" (`dotnet run --project host -- Test`).
	public string Scene { get; init; }

	static string HostDll
	{
		get
		{
			string dir = AppContext.BaseDirectory;
			string config = dir.Contains("/Release/") ? "Release" : "Debug";
			while (!File.Exists(Path.Combine(dir, "host", "host.csproj")))
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return Path.Combine(dir, "host", "bin", config, "net10.0", "host.dll");
		}
	}

	// Runs one session of the game on these commands and gives back all it printed.
	public string Run(params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + HostDll + "\" " + Scene)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		start.Environment["PERSISTENT_DATA_PATH"] = DataPath;
		using Process process = Process.Start(start);
		Task<string> error = process.StandardError.ReadToEndAsync();
		Task<string> output = process.StandardOutput.ReadToEndAsync();
		foreach (string command in commands)
			process.StandardInput.WriteLine(command);
		process.StandardInput.Close();
		if (!process.WaitForExit(120000))
			process.Kill();
		return output.Result + error.Result;
	}

	public void Dispose()
	{
		if (Directory.Exists(DataPath))
			Directory.Delete(DataPath, true);
	}
}
