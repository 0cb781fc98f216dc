/*
 * Drives the menu scene through Play's helpers: the turntable car, browsing and unlocking cars,
 * the upgrade panels, buying and installing upgrades, settings toggles, the drive button, upgrade
 * achievements, the money label, screen orientation and persistence across starts. Each test seeds
 * the saved state when it needs one, runs button commands, then reads statics, scene objects and
 * the settings file. Panels count as shown at height 0 and hidden at 10000.
 */
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
	[Fact]
	public void OpeningTheMenuSettlesCarOneOnTheTurntableWithItsUpgrades()
	{
		Start("menu", () => MenuManager.lift_upgrades[0, 1] = true);
		Run("frames 100");
		Transform car = Obj("car1");
		// After 100 frames car 1 has settled on the turntable at z 0.5 and come to rest.
		Assert.Equal(0.5f, car.localPosition.z, 1);
		Assert.False(car.GetComponent<Rigidbody>().isKinematic);
		Assert.True(car.GetComponent<Vehicle_Show>().enabled && Get<Wheel_Show>("car1_wheel_rr").enabled);
		Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 0.05f);
		Assert.Equal("sound_on", Texture("sound"));
		// Yellow marks an owned stage and green the installed one: lift stage 2 is owned, stage 1
		// installed.
		Assert.True(Get<UITexture>("lift_yellow1").enabled && !Get<UITexture>("lift_green1").enabled && Get<UITexture>("lift_green0").enabled);
		// Car 1's stage 1 lift gives a suspension distance of 0.5.
		Assert.Equal(0.5f, Get<Wheel_Show>("car1_wheel_fl").suspension_distance);
	}

	[Fact]
	public void BrowsingWrapsAroundAndShowsTheLockOnLockedCars()
	{
		Start("menu");
		Run("next_car");
		Assert.Equal(2, MenuManager.cur_car);
		// Car 2 is locked on a first start, so the lock panel replaces the main menu.
		Assert.True(Y("car_lock") == 0 && Y("menu_main") == 10000);
		Assert.True(Get<Rigidbody>("car1").isKinematic && Get<Vehicle_Show>("car2").enabled && !Get<Vehicle_Show>("car1").enabled);
		// The car left behind is frozen and moved away to z 10000.
		Assert.Equal(10000, Obj("car1").localPosition.z);
		Run("prev_car", "prev_car");
		// Browsing wraps: back twice from car 2 reaches car 5, and forward from 5 returns to car
		// 1.
		Assert.Equal(5, MenuManager.cur_car);
		Run("next_car");
		Assert.True(MenuManager.cur_car == 1 && Y("menu_main") == 0 && Y("car_lock") == 10000);
	}

	[Fact]
	public void UnlockingAsksForThePriceOrSaysWhatIsMissing()
	{
		Start("menu", () => MenuManager.money = 4999);
		Run("next_car", "unlock_car");
		// One dollar short of the 5000 price gives the missing-money message.
		Assert.True(Drawn("label You need at least 5000$ to unlock this vehicle"));
		Run("click OK", "frames 1");
		Assert.Equal(0, MenuManager.dialog);

		Start("menu", () => MenuManager.money = 6000);
		Run("next_car", "unlock_car");
		Assert.True(Drawn("label Are you sure you want to unlock this vehicle for 5000$?"));
		Run("click Yes");
		Assert.Equal(1000, MenuManager.money);
		Assert.Equal("11000", Settings[5]);
		Assert.True(Y("car_lock") == 10000 && Y("menu_main") == 0);
	}

	[Fact]
	public void UpgradePanelsMoveInAndOut()
	{
		Start("menu");
		Run("upgrade");
		Assert.True(Y("upgrade_main") == 0 && Y("menu_main") == 10000);
		foreach (var (open, back, panel) in new[] { ("upgrad_power", "power_back", "upgrade_engine"), ("upgrad_lift", "lift_back", "upgrade_lift"), ("upgrad_tires", "tires_back", "upgrade_tires") })
		{
			Run(open);
			Assert.True(Y(panel) == 0 && Y("upgrade_main") == 10000);
			Run(back);
			Assert.True(Y(panel) == 10000 && Y("upgrade_main") == 0);
		}
		Run("upgrade_back");
		Assert.True(Y("upgrade_main") == 10000 && Y("menu_main") == 0);
	}

	[Fact]
	public void BuyingAnUpgradeOwnsInstallsAndSavesIt()
	{
		Start("menu", () => MenuManager.money = 250);
		// No declines the lift purchase, so only the power upgrade is bought.
		Run("lift_2", "click No", "power_2");
		Assert.True(Drawn("label Are you sure you want to purchase Stage 1 power upgrade for 200$?"));
		Run("click Yes");
		Assert.Equal(50, MenuManager.money);
		Assert.True(MenuManager.power_upgrades[0, 1] && !MenuManager.lift_upgrades[0, 1]);
		Assert.True(Get<UITexture>("engine_green1").enabled && !Get<UITexture>("engine_green0").enabled);
		Assert.Equal("50", Settings[2]);
		// Each car's line holds three digits per upgrade kind, power, lift, tires, one per stage:
		// 2 installed, 1 owned, 0 not owned; 120 is power stage 1 owned and stage 2 installed.
		Assert.Equal("120200200", Settings[10]);
	}

	[Fact]
	public void EachPurchaseAsksItsOwnPriceAndShortMoneyBuysNothing()
	{
		Start("menu", () => MenuManager.money = 999);
		Run("next_car");
		// On car 2 stage 2 costs 1000 and stage 3 costs 5000 for every kind.
		foreach (var (button, price) in new[] { ("power_2", 1000), ("power_3", 5000), ("lift_2", 1000), ("lift_3", 5000), ("tires_2", 1000), ("tires_3", 5000) })
		{
			Run(button);
			Assert.True(Drawn($"label You need at least {price}$ to purchase this upgrade"), button);
			Run("click OK");
		}
		Assert.Equal(999, MenuManager.money);
		Assert.Equal("200200200", Settings[11]);
	}

	[Fact]
	public void InstallingAnOwnedLiftRaisesTheDisplayCar()
	{
		Start("menu", () => MenuManager.lift_upgrades[0, 2] = true);
		Run("lift_3", "frames 100");
		Assert.Equal(3, MenuManager.installed_upgrades[0, 1]);
		Assert.True(Get<UITexture>("lift_yellow2").enabled && Get<UITexture>("lift_green2").enabled && !Get<UITexture>("lift_green0").enabled);
		// Installing lift stage 3 gives car 1 a suspension distance of 0.7.
		Assert.Equal(0.7f, Get<Wheel_Show>("car1_wheel_rr").suspension_distance);
		float high = Obj("car1").position.y;
		Run("lift_1", "frames 100");
		// Going back to stage 1 lowers the display car by more than 0.05.
		Assert.True(Obj("car1").position.y < high - 0.05f);
		// Lift digits 201: stage 1 installed, stage 3 owned.
		Assert.Equal("200201200", Settings[10]);
	}

	[Fact]
	public void EachCarTakesTheLiftHeightsOfItsRow()
	{
		// Stage 3 suspension distance for cars 1 to 5 in turn.
		float[] stage3 = { 0.7f, 0.85f, 0.7f, 1.05f, 1.1f };
		Start("menu", () =>
		{
			for (int car = 0; car < 5; car++) MenuManager.installed_upgrades[car, 1] = 3;
		});
		for (int car = 1; car <= 5; car++)
		{
			Assert.Equal(stage3[car - 1], Get<Wheel_Show>($"car{car}_wheel_fl").suspension_distance, 3);
			Run("next_car");
		}
	}

	[Fact]
	public void SoundAndMusicToggleTheirIcons()
	{
		Start("menu");
		Run("settings");
		Assert.True(!MenuManager.sound_state && Texture("sound") == "sound_off");
		Assert.Equal("0", Settings[1]);
		Run("settings_sound", "settings_music");
		Assert.True(MenuManager.sound_state && Texture("sound") == "sound_on");
		Assert.True(!MenuManager.music_state && Texture("music") == "music_off");
		Run("settings_back");
		Assert.True(Y("menu_main") == 0 && Y("menu_settings") == 10000);
	}

	[Fact]
	public void DriveShowsLoadingAndThreeFramesLaterOpensTheGameWithThatCar()
	{
		Start("menu", () => MenuManager.locked_cars[1] = 1);
		Run("next_car", "drive");
		Assert.True(Drawn("label Loading..."));
		Run("frames 2");
		// The game scene opens between two and four frames after Drive.
		Assert.Equal("menu", Scene.name);
		Run("frames 2");
		Assert.Equal("game", Scene.name);
		// It opens with car 2, which the seed unlocked.
		Assert.Same(Obj("car2"), Vehicle_Control.car);
	}

	[Fact]
	public void AllUpgradeAchievementsUnlockOnce()
	{
		static void Full(int car)
		{
			for (int stage = 0; stage < 3; stage++)
				MenuManager.power_upgrades[car, stage] = MenuManager.lift_upgrades[car, stage] = MenuManager.tire_upgrades[car, stage] = true;
		}
		Start("menu", () => Full(2));
		Run("frames 5");
		// Owning every stage of car 3 sets achievement 5 only; achievement 6 needs all five cars.
		Assert.Equal(new[] { 1, 0 }, new[] { MenuManager.achiev[5], MenuManager.achiev[6] });
		Assert.Equal(1, Printed("games service: report progress 100 of achievement achievement_5"));
		Start("menu", () => { for (int car = 0; car < 5; car++) Full(car); });
		Run("frames 5");
		Assert.Equal("0000011", Settings[3]);
	}

	[Fact]
	public void TheMoneyLabelFollowsTheMoney()
	{
		Start("menu", () => MenuManager.money = 1234);
		Assert.Equal("$1234", Get<UILabel>("ui_money").text);
		MenuManager.money = 7;
		Run("frames 1");
		// The label follows the money on the next frame.
		Assert.Equal("$7", Get<UILabel>("ui_money").text);
	}

	[Fact]
	public void TiltingPastTheThresholdTurnsTheScreen()
	{
		Start("menu");
		Run("tilt 0 0.7", "frames 1");
		Assert.True(Screen.orientation == ScreenOrientation.LandscapeRight && Vehicle_Control.rotat == -1);
		Run("tilt 0 -0.5", "frames 1");
		// A tilt of 0.5 is under the threshold, so the screen stays as it was; 0.7 either way
		// turns it.
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		Run("tilt 0 -0.7", "frames 1");
		Assert.True(Screen.orientation == ScreenOrientation.LandscapeLeft && Vehicle_Control.rotat == 1);
	}

	[Fact]
	public void TheTurntableSpinsAndTheCameraOrbitsIt()
	{
		Start("menu");
		Transform table = Obj("turntable"), camera = Obj("camera");
		float turn = table.eulerAngles.y, distance = Vector3.Distance(camera.position, table.position);
		Vector3 seen = camera.position;
		Run("frames 10");
		// Ten frames turn the table 3 degrees, 0.3 per frame.
		Assert.Equal(turn + 3, table.eulerAngles.y, 2);
		Assert.Equal(distance, Vector3.Distance(camera.position, table.position), 2);
		// The camera orbits: its distance to the table holds while it moves over 0.3.
		Assert.True(Vector3.Distance(seen, camera.position) > 0.3f);
	}

	[Fact]
	public void WhatThePlayerBuysIsThereAtTheNextStart()
	{
		Start("menu");
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, MenuManager.locked_cars);
		// A first start unlocks only car 1 and begins at tutorial stage 5.
		Assert.Equal(5, Global.tutorial);
		MenuManager.money = 300;
		Run("tires_2", "click Yes", "next_car");
		// Player.Start reuses the same data folder, unlike Play.Start, so the saved state is read
		// back.
		Player.Start("menu");
		Assert.True(MenuManager.cur_car == 1 && MenuManager.money == 100 && MenuManager.tire_upgrades[0, 1]);
		// The tires bought for 200 of the 300 are owned and installed at stage 2.
		Assert.Equal(2, MenuManager.installed_upgrades[0, 2]);
	}
}
