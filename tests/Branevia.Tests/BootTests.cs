using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Branevia.Tests
{
	/// <summary>
	/// The game's start as the host runs it: a first start, then a later one that finds the saved profile.
	/// </summary>
	public class BootTests
	{
		// The host as a program of its own, run from a copy in a temporary folder, where the stand-in keeps PlayerPrefs.
		static string Start(string home)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet", new[] { Path.Combine(home, "Host.dll") }) { RedirectStandardOutput = true };
			using (Process host = Process.Start(info))
			{
				string output = host.StandardOutput.ReadToEnd();
				host.WaitForExit();
				Assert.True(host.ExitCode == 0, output);
				return output;
			}
		}

		static void Edit(JsonNode prefs, string key, string from, string to)
		{
			string saved = prefs["string"][key].GetValue<string>();
			Assert.Contains(from, saved);
			prefs["string"][key] = saved.Replace(from, to);
		}

		[Fact]
		public void SecondStartFindsTheProfileSavedByTheFirst()
		{
			string bin = AppContext.BaseDirectory;
			string home = Path.Combine(Path.GetTempPath(), "branevia-boot-" + Guid.NewGuid().ToString("N"));
			foreach (string file in Directory.GetFiles(bin, "*", SearchOption.AllDirectories))
			{
				// PlayerPrefs that the in-process tests saved are not the new player's.
				if (Path.GetRelativePath(bin, file).StartsWith("PersistentData")) continue;
				string copy = Path.Combine(home, Path.GetRelativePath(bin, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			try
			{
				string first = Start(home);
				Assert.Contains("[ConfigLoader] Config loaded successfully.", first);
				Assert.Contains("scene Comic loaded", first);
				Assert.Contains("profile:     in PlayerPrefs at boot no, after yes; first start True", first);
				Assert.Contains("language:    ENGLISH (profile), English selected of English, French; player name Player", first);
				Assert.Contains("sign-in:     Unauthenticated", first);
				Assert.Contains("config:      backend http://127.0.0.1:8080/api/v10", first);

				// Between the starts the player wins coins and starts a match, which ends the first start
				// (GameFlowFacade.LoadGame); the next start must show both from what it loads.
				string prefsFile = Path.Combine(home, "PersistentData", "PlayerPrefs.json");
				JsonNode prefs = JsonNode.Parse(File.ReadAllText(prefsFile));
				Edit(prefs, "__@SS2016!profile", "\"Coins\":0,", "\"Coins\":250,");
				Edit(prefs, "__@SS2016!settings", "\"IsFirstStart\":true,", "\"IsFirstStart\":false,");
				File.WriteAllText(prefsFile, prefs.ToJsonString());

				string second = Start(home);
				Assert.Contains("scene UI_menu loaded", second);
				Assert.Contains("profile:     in PlayerPrefs at boot yes, after yes; first start False", second);
				Assert.Contains("coins 250", second);
			}
			finally
			{
				Directory.Delete(home, true);
			}
		}
	}
}
