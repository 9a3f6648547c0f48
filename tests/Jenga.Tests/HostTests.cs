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
		Run("frames 60");
	}

	[Fact]
	public void BootShowsTheMainMenuAndTheTermsPopupUntilAccepted()
	{
		string data = FreshFolder();
		BootToMainMenu(data);
		Assert.Equal(1, Application.loadedLevel);
		foreach (string button in new[] { "Button_Online", "Button_Classic", "Button_Arcade", "Button_Pnp", "Button_HiScores" })
			Assert.True(Drawn(button), button);
		Assert.True(Drawn("We have updated our"));

		TapOn("OK");
		Assert.True(ProfileManager.GetHasAggreedToTOS());
		Assert.Empty(EngineRuntime.Errors);

		BootToMainMenu(data);
		Assert.True(Drawn("Button_Classic"));
		Assert.False(Drawn("We have updated our"));
		Assert.Empty(EngineRuntime.Errors);
	}

	[Fact]
	public void ALaterGameOfTheProfileShowsUnlicensed()
	{
		string data = FreshFolder();
		EngineRuntime.Reset(data);
		ProfileManager.SetLicenseCheckFlag(true);
		BootToMainMenu(data);
		TapOn("OK");		// Terms of Service
		TapOn("OK");		// "try Classic"
		TapOn("Button_Classic");
		Run("frames 90");
		TapOn("Button_Play");
		Run("frames 30");
		Assert.True(GameObject.Find("Tutorial"));
		Assert.True(Drawn("Unlicensed"));
		Assert.False(Drawn("Help_Classic"));
	}
}
