using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static HostDriver;

// The start: the game booted through the host's scenes, driven by its commands.
[Collection("engine")]
public class HostTests
{
	static string FreshFolder() { return Path.Combine(Path.GetTempPath(), "jenga-host-" + Guid.NewGuid().ToString("N")); }

	static void BootToMainMenu(string data)
	{
		JengaHost.Boot(data);
		// Sixty frames bring the booted game to its main menu before anything is tapped.
		Run("frames 60");
	}

	[Fact]
	public void ALaterGameOfTheProfileShowsUnlicensed()
	{
		string data = FreshFolder();
		BootToMainMenu(data);
		TapOn("OK");		// Terms of Service
		TapOn("OK");		// "try Classic"
		TapOn("Button_Classic");
		Run("frames 90");
		TapOn("Button_Play");
		Run("frames 30");
		Assert.True(Drawn("Help_Classic"));	// the profile's first game passes
		Run("quit");

		// The same data folder again, so this boot continues the profile that has already played
		// one game.
		BootToMainMenu(data);
		TapOn("Button_Classic");
		Run("frames 90");
		TapOn("Button_Play");
		Run("frames 30");
		// The second game still builds the tutorial object, but it draws "Unlicensed" in place of
		// the Classic help.
		Assert.True(GameObject.Find("Tutorial"));
		Assert.True(Drawn("Unlicensed"));
		Assert.False(Drawn("Help_Classic"));
	}
}
