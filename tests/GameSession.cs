using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

/// <summary>
/// Runs the start (play/) as a child process, as a user runs it: typed commands in, printed lines
/// out. One session keeps one save folder, so a second run loads what the first saved.
/// </summary>
public class GameSession
{
	public readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>Runs the game once with these commands (then quit) and returns what it printed.</summary>
	public string run(params string[] pCommands)
	{
		using (Process process = _start(pCommands))
		{
			process.StandardInput.Write("quit\n");
			process.StandardInput.Close();
			var error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + error.Result;
		}
	}

	/// <summary>Runs the commands, then ends the game once it prints pWaitFor, with no quit (as the system kills an app).</summary>
	public void runAndKill(string pWaitFor, params string[] pCommands)
	{
		using (Process process = _start(pCommands))
		{
			process.StandardError.ReadToEndAsync();
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(pWaitFor)) { }
			process.Kill();
			process.WaitForExit();
		}
	}

	Process _start(string[] pCommands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Play.dll") + "\" --data \"" + dataPath + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.WorkingDirectory = AppContext.BaseDirectory;
		Process process = Process.Start(info);
		process.StandardInput.Write(string.Join("\n", pCommands) + "\n");
		process.StandardInput.Flush();
		return process;
	}

	/// <summary>The save file's value of one key (its value or id attribute), or null.</summary>
	public string saved(string pKey)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(Path.Combine(dataPath, "save_data.xml"));
		XmlElement node = doc.SelectSingleNode("//" + pKey) as XmlElement;
		if (node == null) { return null; }
		return node.HasAttribute("value") ? node.GetAttribute("value") : node.GetAttribute("id");
	}

	/// <summary>Sets one key's value in the save file, as an earlier run would have saved it.</summary>
	public void setSaved(string pKey, string pValue)
	{
		string path = Path.Combine(dataPath, "save_data.xml");
		XmlDocument doc = new XmlDocument();
		doc.Load(path);
		XmlElement node = doc.SelectSingleNode("//" + pKey) as XmlElement;
		if (node == null) { node = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement(pKey)); }
		node.SetAttribute("value", pValue);
		doc.Save(path);
	}

	/// <summary>A save after one run, whose tutorial race is done and whose listed hints were already seen.</summary>
	public static GameSession returningPlayer(params string[] pSeenHints)
	{
		GameSession session = new GameSession();
		session.run("frames 1");
		session.setSaved("bool_tut_gameplay", "false");
		foreach (string hint in pSeenHints) { session.setSaved(hint, "false"); }
		return session;
	}

	/// <summary>What each `show` printed for the UI camera, in order (index 1 is the first show).</summary>
	public static string[] shows(string pOutput)
	{
		Xunit.Assert.DoesNotContain("Exception", pOutput);
		return pOutput.Split("camera UICamera");
	}
}
