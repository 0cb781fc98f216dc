/*
 * Checks that save_set and load_settings round-trip the player's state and that a first start with
 * no settings file writes and reads a default state. Both tests work straight on the statics and
 * the file, with no scene.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

// The game keeps its state in statics, as the engine does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SettingsTests
{
	[Fact]
	public void WhatSaveSetWritesLoadSettingsReadsBack()
	{
		NewDataFolder();
		MenuManager.load_settings();
		MenuManager.money = 1234;
		MenuManager.achiev[4] = 1;
		MenuManager.completed_levels[2] = 1;
		MenuManager.locked_cars[3] = 1;
		Global.tutorial = 2;
		MenuManager.lift_upgrades[1, 2] = true;
		MenuManager.installed_upgrades[1, 1] = 3;
		MenuManager.tire_upgrades[4, 1] = true;
		MenuManager.save_set();
		string[] lines = File.ReadAllLines(Application.persistentDataPath + "/settings.set");
		Assert.Equal("200102200", lines[11]);

		// These values are changed so the load must restore them from the file.
		MenuManager.money = 0;
		MenuManager.installed_upgrades[1, 1] = 1;
		MenuManager.tire_upgrades[4, 1] = false;
		MenuManager.load_settings();

		Assert.Equal(1234, MenuManager.money);
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 0, 0 }, MenuManager.achiev[..7]);
		Assert.Equal(1, MenuManager.completed_levels[2]);
		Assert.Equal(new[] { 1, 0, 0, 1, 0 }, MenuManager.locked_cars);
		Assert.Equal(2, Global.tutorial);
		Assert.Equal(3, MenuManager.installed_upgrades[1, 1]);
		Assert.True(MenuManager.lift_upgrades[1, 0] && MenuManager.lift_upgrades[1, 2] && !MenuManager.lift_upgrades[1, 1]);
		Assert.True(MenuManager.tire_upgrades[4, 1]);
		// Owning tire stage 2 on car 5 doesn't install it; stage 1 stays installed.
		Assert.Equal(1, MenuManager.installed_upgrades[4, 2]);
	}

	[Fact]
	public void WithNoFileTheFirstStartStateIsSavedAndRead()
	{
		string dir = NewDataFolder();
		MenuManager.money = 99;
		MenuManager.completed_levels[0] = 1;
		// The seeded money and race flag are overwritten by the default state, which is saved and
		// then read.
		MenuManager.load_settings();

		Assert.True(File.Exists(Path.Combine(dir, "settings.set")));
		Assert.Equal(0, MenuManager.money);
		Assert.Equal(0, MenuManager.completed_levels[0]);
		Assert.Equal(5, Global.tutorial);
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, MenuManager.locked_cars);
		for (int car = 0; car < 5; car++)
		{
			Assert.True(MenuManager.power_upgrades[car, 0] && !MenuManager.power_upgrades[car, 1]);
			// Each car owns and has installed stage 1 of every upgrade kind.
			Assert.Equal(new[] { 1, 1, 1 }, new[] { MenuManager.installed_upgrades[car, 0], MenuManager.installed_upgrades[car, 1], MenuManager.installed_upgrades[car, 2] });
		}
	}
}
