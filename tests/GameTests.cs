/*
 * Drives the game scene through Play's helpers and checks what a player would meet: the chosen car
 * at spawn, driving by keys, touch and tilt, camera, gyro, lockers, races and their rewards,
 * checkpoints, pausing, reset, garage, tutorial, achievements, border walls and the frame counter.
 * Each test starts a fresh scene on a new data folder, feeds commands through Run, and reads the
 * game's statics, scene objects, the settings file and the captured console output.
 * VehicleRuleTests and TutorialRuleTests instead set wheel values directly and call FixedUpdate
 * once, so a single drive rule is checked without driving.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GameTests
{
	/// <summary>
	/// Signed change of heading in [-180, 180) for angles in [0, 360): from 350 to 10 gives (10 -
	/// 350 + 540) % 360 - 180 = 20, a 20 degree turn rather than -340; the +540 keeps the left
	/// operand positive so C#'s % never sees a negative.
	/// </summary>
	static float Turned(float from, float to) => (to - from + 540) % 360 - 180;
	/// <summary>
	/// These tests treat the car's front as the opposite of transform.forward, so progress is
	/// measured along -forward.
	/// </summary>
	static Vector3 Front(Transform car) => -car.forward;

	[Fact]
	public void EnteringTheWorldStartsTheChosenCarWithItsUpgradesAndTheFirstRunHints()
	{
		// cur_car is one-based and installed_upgrades rows are zero-based, so car 2 uses row 1;
		// its power stage 3 and lift stage 2 are what the power, max_rpm and suspension checks
		// below read back.
		Start("game", () =>
		{
			MenuManager.cur_car = 2;
			MenuManager.installed_upgrades[1, 0] = 3;
			MenuManager.installed_upgrades[1, 1] = 2;
		});
		Transform car = Obj("car2");
		Vehicle_Control control = car.GetComponent<Vehicle_Control>();
		// Only the chosen car's controller runs; car1 stays in the scene disabled.
		Assert.True(control.enabled && !Get<Vehicle_Control>("car1").enabled);
		Assert.Same(car, Vehicle_Control.car);
		Assert.True(Vector3.Distance(Scenes.Spawn, car.position) < 0.2f);
		Assert.True(control.power == 500 && control.max_rpm == 8000 && control.wheel_fl.suspension_distance == 0.7f);
		Assert.Same(car, Camera.main.transform.parent);
		// With no Global.tutorial seed this is a first-run start, so the accelerate hint is on
		// screen while main_buttons is parked at 10000, the height these tests use for a hidden
		// panel.
		Assert.True(Obj("accelerate_tr").localPosition.x < 1000 && Y("main_buttons") == 10000);
	}

	[Fact]
	public void ArrowKeysDriveShiftBrakeReverseAndSteer()
	{
		Game();
		Transform car = Vehicle_Control.car;
		Vehicle_Control control = Car;
		// Both differentials are locked before driving, as in the other tests that drive under
		// throttle.
		Run("toggle_rear_diff", "toggle_front_diff");
		Vector3 start = car.position;
		// The number after the key is how many frames it is held, as with "frames N".
		Run("key UpArrow 300");
		Assert.True(Vector3.Dot(car.position - start, Front(car)) > 20);
		// Forward gears read 1 to 5 here; gear 6 is reverse, as checked below.
		Assert.InRange(Vehicle_Control.cur_gear, 1, 5);
		Assert.True(control.engine_sound.isPlaying && control.engine_sound.pitch > 1);
		float speed = car.GetComponent<Rigidbody>().velocity.magnitude;
		// A short press of Down while moving brakes: the brake lights come on and speed drops.
		Run("key DownArrow 20");
		Assert.True(control.brake_left.enabled && car.GetComponent<Rigidbody>().velocity.magnitude < speed);
		// Held long enough to stop, Down shifts into gear 6 and drives backward, with reverse
		// lights on and brake lights off.
		Run("key DownArrow 400");
		Assert.True(Vehicle_Control.cur_gear == 6 && control.reverse_left.enabled && !control.brake_left.enabled);
		Assert.True(Vector3.Dot(car.GetComponent<Rigidbody>().velocity, Front(car)) < -1);
		Run("key UpArrow 250");
		float heading = car.eulerAngles.y;
		Run("key LeftArrow 50");
		// Left arrow lowers the heading by more than 10 degrees.
		Assert.True(Turned(heading, car.eulerAngles.y) < -10);
		// A fresh game so the tilt check starts from rest at spawn.
		Game();
		car = Vehicle_Control.car;
		float y = car.position.y;
		heading = car.eulerAngles.y;
		// Tilting the device along x steers like the arrows; the height check after it shows the
		// car stayed on the ground within half a unit.
		Run("toggle_rear_diff", "toggle_front_diff", "tilt 0.5 0", "key UpArrow 400");
		Assert.True(Math.Abs(Turned(heading, car.eulerAngles.y)) > 10);
		Assert.InRange(car.position.y, y - 0.5f, y + 0.5f);
	}

	[Fact]
	public void TouchingTheRightQuarterAcceleratesAndTheLeftQuarterBrakes()
	{
		Game();
		Transform car = Vehicle_Control.car;
		Vector3 start = car.position;
		// A touch at x 1200 lies in the right quarter this test names and accelerates; the touch
		// at x 100 below lies in the left quarter and brakes.
		Run("touch 1200 300 200");
		Assert.True(Vector3.Dot(car.position - start, Front(car)) > 10);
		float speed = car.GetComponent<Rigidbody>().velocity.magnitude;
		Run("touch 100 300 10");
		// Either sign of braking is accepted, since after only 10 frames the brake lights or the
		// loss of speed may show first.
		Assert.True(Car.brake_left.enabled || car.GetComponent<Rigidbody>().velocity.magnitude < speed);
	}

	[Fact]
	public void DraggingInTheMiddleTurnsTheCameraWhichFollowsTheCar()
	{
		Game();
		float yaw = Vehicle_Control.camera_angle.y;
		// Dragging 200 pixels from x 600 to x 800 adds 20 degrees of yaw, 0.1 degree per pixel.
		Run("touch 600 300 800 300 10");
		Assert.Equal(yaw + 20, Vehicle_Control.camera_angle.y, 1);
		Transform camera = Camera.main.transform;
		Assert.Same(Vehicle_Control.car, camera.parent);
		float distance = Vector3.Distance(camera.position, Vehicle_Control.car.position);
		Run("key UpArrow 100");
		// The camera is a child of the car, so driving leaves its distance to the car unchanged.
		Assert.Equal(distance, Vector3.Distance(camera.position, Vehicle_Control.car.position), 0);
	}

	[Fact]
	public void TheGyroShowsRollAndPitchAndRedensAndBlinksPastThirtyDegrees()
	{
		Game();
		// Kinematic so physics doesn't undo the pitch and roll set on the next line.
		Vehicle_Control.car.GetComponent<Rigidbody>().isKinematic = true;
		Vehicle_Control.car.eulerAngles = new Vector3(20, 0, 40);
		Run("frames 1");
		Assert.Equal(40, Obj("ui_gyro_hor").eulerAngles.z, 1);
		// The vertical marker sits at 175 plus 1.5 per degree of pitch: 175 + 20 * 1.5 = 205.
		Assert.Equal(175 + 20 * 1.5f, Obj("ui_gyro_vert").localPosition.y, 1);
		Color hor = Get<UITexture>("ui_gyro_hor_ui").color, vert = Get<UITexture>("ui_gyro_vert_ui").color;
		// Roll 40 is past 30 degrees, so the horizon turns red (green 0); pitch 20 is under it, so
		// the vertical marker stays opaque and not red.
		Assert.True(hor.g == 0 && vert.a == 1 && vert.g > 0.3f);
		Run("frames 3");
		// Three frames later the horizon's alpha has changed, which is the blinking of a
		// past-threshold reading.
		Assert.NotEqual(hor.a, Get<UITexture>("ui_gyro_hor_ui").color.a);
	}

	[Fact]
	public void LockersSwapTextureAndLowRangeEngagesOnlyWhenItMay()
	{
		Game();
		Run("toggle_front_diff", "toggle_rear_diff");
		Assert.True(Texture("front_locker") == "front_locked" && Texture("rear_locker") == "rear_locked");
		Assert.True(Vehicle_Control.front_lock && Vehicle_Control.rear_lock);
		// Unlocking rear and engaging low each swap their button texture; low gives a ratio of
		// 1.5.
		Run("toggle_rear_diff", "toggle_low");
		Assert.True(Texture("rear_locker") == "rear_unlocked" && Texture("low_but") == "low_engaged");
		Assert.Equal(1.5f, Vehicle_Control.low_engage);
		// Low is engaged only while it may be: after 300 frames of driving can_engage_low is
		// false.
		Run("toggle_low", "toggle_rear_diff", "key UpArrow 300");
		Assert.False(Vehicle_Control.can_engage_low);
		Run("toggle_low");
		// The refused toggle keeps the disengaged texture and plays the failure sound once.
		Assert.True(Texture("low_but") == "low_disengaged" && Get<AudioSource>("low_fail").timesPlayed == 1);
	}

	[Fact]
	public void TheRacesMenuLocksEachRaceAfterAnUnfinishedOneAndPausesTime()
	{
		// Only race 0 is marked done before the scene starts.
		Game(() => MenuManager.completed_levels[0] = 1);
		Run("open_races");
		// Opening the races panel shows it at height 0 and pauses time.
		Assert.True(Y("races") == 0 && Time.timeScale == 0);
		bool[] locks = Enumerable.Range(0, 20).Select(i => Get<UITexture>("ui_level_lock" + i).enabled).ToArray();
		// Races 0 and 1 stay open and the other 18 are locked: each race after the first
		// unfinished one is locked.
		Assert.Equal(new[] { false, false }.Concat(Enumerable.Repeat(true, 18)), locks);
		Run("exit_race");
		Assert.True(Y("races") == 10000 && Time.timeScale == 1);
	}

	[Fact]
	public void StartingARacePutsTheCarAtItsFirstCheckpointFacingTheSecond()
	{
		Game();
		Run("race1");
		Transform car = Vehicle_Control.car, first = Obj("race1_check0"), second = Obj("race1_check1");
		// The car starts two units above the first checkpoint.
		Assert.True(Vector3.Distance(first.position + new Vector3(0, 2, 0), car.position) < 0.01f);
		Vector3 ahead = second.position - car.position;
		// A dot product above 0.99 means the car faces the second checkpoint within about 8
		// degrees.
		Assert.True(Vector3.Dot(Front(car), ahead.normalized) > 0.99f);
		Assert.Same(second, Checkpoint.cur_check);
		Assert.True(Get<MeshRenderer>("car1_arrow_mesh").enabled);
		Run("frames 100");
		// 100 frames read as 0:02, two seconds at the 50 frames a second that the frame counter
		// test also reads.
		Assert.Equal("0:02", Get<UnityEngine.UI.Text>("ui_time").text);
	}

	[Fact]
	public void DrivingThroughTheCheckpointsCompletesTheRaceAndPays()
	{
		Game();
		// 600 frames of throttle with both lockers on are enough to pass every checkpoint of race
		// 1.
		Run("toggle_rear_diff", "toggle_front_diff", "race1", "key UpArrow 600");
		Assert.True(Time.timeScale == 0 && Y("race_compl") == 0 && Drawn("button Continue"));
		// Bonus is integer arithmetic over a 120 second target: a 9 second finish gives 111 * 100
		// / 120 = 92.
		int time = Lockers.complete_time, bonus = (120 - time) * 100 / 120;
		// Money is base 100 plus the time bonus plus a clean bonus of 10, all earned from zero.
		Assert.Equal(100 + bonus + 10, MenuManager.money);
		// This label form holds for a finish under ten seconds.
		Assert.Equal($"0:0{time}", Get<UILabel>("ui_complete_time").text);
		Assert.Equal(new[] { "2:00", "+$100", "Time Bonus", $"+${bonus}", "+$10", "$" + MenuManager.money },
			new[] { "ui_complete_target_time", "ui_complete_base_money", "ui_bonus_penalty", "ui_complete_time_bonus", "ui_complete_clean_bonus", "ui_complete_total" }.Select(l => Get<UILabel>(l).text));
		Assert.True(MenuManager.completed_levels[0] == 1 && Settings[2] == MenuManager.money.ToString() && Settings[4].StartsWith("1"));
		Assert.Equal(2, Get<AudioSource>("car1_checkpoint_sound").timesPlayed);
		Assert.Equal(1, Printed("ads: an ad was shown"));
		Run("click Restart");
		// Restart makes race index 0 current again, unpauses and hides the result panel.
		Assert.True(Lockers.cur_race == 0 && Time.timeScale == 1 && Y("race_compl") == 10000);
		Assert.True(Vector3.Distance(Obj("race1_check0").position + new Vector3(0, 2, 0), Vehicle_Control.car.position) < 0.01f);
	}

	/// <summary>
	/// Finishes a race without driving it: sets the elapsed time and clean bonus, marks checkpoint
	/// 3 as reached and fires the trigger of the race's check3 collider directly.
	/// </summary>
	static void Finish(string race, float seconds, int cleanBonus)
	{
		Run(race);
		Global.level_time = seconds;
		Lockers.complete_clean_bonus = cleanBonus;
		Checkpoint.cur_checkpoint = 3;
		Car.GetComponent<Checkpoint>().OnTriggerEnter(Get<BoxCollider>(race + "_check3"));
	}

	[Fact]
	public void TheRewardCapsThePenaltyAtTheBaseMoneyAndTheCleanBonusAtZero()
	{
		Game();
		// 1000 seconds and a clean bonus of -2 test the caps.
		Finish("race2", 1000, -2);
		// Base money 200, the time penalty capped at -200 (minus the base), clean bonus raised to
		// 0, so the total is 0.
		Assert.Equal(new[] { 200, -200, 0, 0 }, new[] { Lockers.complete_base_money, Lockers.complete_time_bonus, Lockers.complete_clean_bonus, Lockers.complete_total });
		Run("frames 1");
		Assert.True(Get<UILabel>("ui_bonus_penalty").text == "Time Penalty" && Get<UILabel>("ui_complete_time_bonus").text == "-$200");
		Run("click Continue");
		// A second finish of race 2 at 105.5 seconds; money went up by 0 from the first, so the
		// total 200 + 100 + 16 = 316 is all the money afterward.
		Finish("race2", 105.5f, 4);
		Assert.Equal(new[] { 100, 16, 316 }, new[] { Lockers.complete_time_bonus, Lockers.complete_clean_bonus, Lockers.complete_total });
		Assert.Equal(316, MenuManager.money);
	}

	[Fact]
	public void CheckpointsCountOnlyInTheirOrder()
	{
		Game();
		Run("race1");
		Checkpoint checkpoint = Car.GetComponent<Checkpoint>();
		// Entering checkpoint 2 while checkpoint 1 is due changes nothing.
		checkpoint.OnTriggerEnter(Get<BoxCollider>("race1_check2"));
		Assert.Equal(1, Checkpoint.cur_checkpoint);
		checkpoint.OnTriggerEnter(Get<BoxCollider>("race1_check1"));
		Assert.True(Checkpoint.cur_checkpoint == 2 && Checkpoint.cur_check == Obj("race1_check2"));
		// The reset point follows the passed checkpoint, three units above it.
		Assert.Equal(Obj("race1_check1").position.y + 3, Checkpoint.reset.y, 3);
	}

	[Fact]
	public void PausingARaceOffersResumeRestartAndExit()
	{
		Game();
		// Opening races during a race shows the pause dialog instead of the race list.
		Run("race1", "key UpArrow 50", "open_races");
		Assert.True(Drawn("label Race Paused") && Time.timeScale == 0);
		Run("click Resume");
		Assert.Equal(1, Time.timeScale);
		Run("key UpArrow 50", "open_races", "click Restart");
		// Restart clears the race clock and puts the car back on the first checkpoint.
		Assert.True(Global.level_time < 0.1f && Time.timeScale == 1);
		Assert.True(Vector3.Distance(Obj("race1_check0").position + new Vector3(0, 2, 0), Vehicle_Control.car.position) < 0.01f);
		Run("open_races", "click Exit");
		// Exit clears the current race, hides the arrow and drops the race's objects to y -10000.
		Assert.True(Lockers.cur_race == -1 && !Checkpoint.show_arrow && Obj("race1").position.y == -10000);
	}

	[Fact]
	public void ResetPutsTheCarOnTheLastCheckpointAndCostsCleanBonus()
	{
		Game();
		Run("race1", "key UpArrow 100", "reset");
		Transform car = Vehicle_Control.car;
		// One reset leaves a clean bonus of 4.
		Assert.Equal(4, Lockers.complete_clean_bonus);
		// No checkpoint was passed yet, so the reset point is three units above checkpoint 0,
		// facing checkpoint 1.
		Assert.True(Vector3.Distance(Obj("race1_check0").position + new Vector3(0, 3, 0), car.position) < 0.01f);
		Assert.True(Vector3.Dot(Front(car), (Obj("race1_check1").position - car.position).normalized) > 0.99f);
		// The body is held kinematic just after reset and freed again within three frames.
		Assert.True(car.GetComponent<Rigidbody>().isKinematic);
		Run("frames 3");
		Assert.False(car.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void TheGarageAsksThenLoadsTheMenuOrResumes()
	{
		Game();
		Run("garage");
		// The garage asks first, pausing time and hiding the main buttons.
		Assert.True(Drawn("label Are you sure you want to jump to the garage?") && Time.timeScale == 0 && Y("main_buttons") == 10000);
		Run("click No");
		Assert.True(Time.timeScale == 1 && Y("main_buttons") == 0);
		Run("garage", "click Yes");
		// Yes loads the menu scene and unpauses.
		Assert.True(Scene.name == "menu" && Time.timeScale == 1);
	}

	[Fact]
	public void TheTutorialRunsFromTheFirstStart()
	{
		// No seed, so this is a first start with the tutorial from its beginning.
		Start("game");
		Run("accelerator_tutorial", "brake_tutorial");
		Assert.True(Y("accelerate_tr") == 10000 && Y("brake_tr") == 10000);
		Run("frames 60");
		Assert.True(Y("tutorial_dialog1") == 0 && Time.timeScale == 0);
		Run("open_races");
		Assert.True(Global.tutorial == 3 && Settings[6] == "3" && Y("tutorial_dialog1") == 10000 && Y("races") == 0);
		Run("exit_race", "tutorial_quit");
		// Quitting the tutorial sets stage 2 and pushes the accelerate hint off screen to x 10000.
		Assert.True(Global.tutorial == 2 && Settings[6] == "2" && Obj("accelerate_tr").localPosition.x == 10000);
		Run("frames 2");
		Assert.True(Y("tutorial_dialog3") == 0 && Time.timeScale == 0);
	}

	[Fact]
	public void DrivingAchievementsUnlockOnceAtTheirThresholds()
	{
		// 19 of the 20 races are done before the scene starts.
		Game(() => { for (int i = 0; i < 19; i++) MenuManager.completed_levels[i] = 1; });
		Run("frames 3");
		Assert.Equal("1100000", Settings[3]);
		MenuManager.completed_levels[19] = 1;
		Run("frames 1");
		// Finishing the twentieth race sets the third achievement on the next frame.
		Assert.Equal("1110000", Settings[3]);
		// Wheel revs of 3200 on every wheel set the fourth within one physics step.
		foreach (Wheel_Collider wheel in Wheels) wheel.Rpm = 3200;
		Car.FixedUpdate();
		Assert.Equal("1111000", Settings[3]);
		// Several frames later achievement_1 was still reported only once.
		Assert.Equal(1, Printed("games service: report progress 100 of achievement achievement_1"));
	}

	[Fact]
	public void TheBorderWallsFadeInNearTheEdges()
	{
		Game();
		Transform car = Vehicle_Control.car;
		var body = car.GetComponent<Rigidbody>();
		float Alpha(string wall) => Get<MeshRenderer>(wall).material.color.a;
		// Rounded to two places so the fades compare as exact values.
		float[] Alphas() => new[] { Alpha("wall1"), Alpha("wall2"), Alpha("wall3"), Alpha("wall4") }.Select(a => (float)Math.Round(a, 2)).ToArray();
		Run("frames 1");
		// At spawn every wall is fully transparent and the car is free to move.
		Assert.Equal(new float[] { 0, 0, 0, 0 }, Alphas());
		Assert.False(body.isKinematic);
		// Each wall is fully in 250 past the line where it starts to fade; the car stands there on the ground.
		foreach (var (spot, alphas) in new[] { (new Vector3(-2770, 40, 4930), new float[] { 0, 0, 1, 1 }), (new Vector3(-50, 40, 50), new float[] { 1, 1, 0, 0 }) })
		{
			car.position = spot;
			body.velocity = Vector3.zero;
			Run("frames 50");
			Assert.InRange(car.position.y, 39.5f, 40.5f);
			Assert.Equal(alphas, Alphas());
		}
	}

	[Fact]
	public void TheFrameRateCounterWritesTheMeanFrameRate()
	{
		// After 30 frames the counter shows the mean rate, 50.00 frames a second.
		Game();
		Run("frames 30");
		Assert.Equal("50.00", Get<GUIText>("fps").text);
	}

	[Fact]
	public void TheTestRigPutsItsCarAtTheTestSpawnWithTheCamera()
	{
		// The test scene has its own car at a fixed spawn, not the game's chosen car.
		Start("test");
		Transform car = Obj("car");
		Assert.True(Vector3.Distance(new Vector3(-1285, 40, 1475), car.position) < 0.001f);
		Assert.Same(car, Camera.main.transform.parent);
		Assert.Equal(new Vector3(15, 180, 0).ToString(), Camera.main.transform.localEulerAngles.ToString());
		// The rig sets the car's centre of mass one unit up.
		Assert.Equal(1, car.GetComponent<Rigidbody>().centerOfMass.y);
	}
}

/// <summary>
/// Checks the drive rules one physics step at a time by setting wheel values and calling
/// FixedUpdate directly.
/// </summary>
public class VehicleRuleTests
{
	[Fact]
	public void TheOpenDifferentialFeedsTheSlippingWheelAndTheLockerSplitsByLoad()
	{
		Game();
		Car.wheel_rl.longitudional_slip = 2;
		Car.wheel_rr.longitudional_slip = 0.5f;
		Car.FixedUpdate();
		// With rear slips 2 and 0.5 and both differentials open, the rear pair takes half of
		// rear_power, split 0.375 to 0.125, the larger share to the wheel slipping more.
		Assert.Equal(0.375f * Vehicle_Control.rear_power, Vehicle_Control.pow_rl, 4);
		Assert.Equal(0.125f * Vehicle_Control.rear_power, Vehicle_Control.pow_rr, 4);
		Run("toggle_rear_diff");
		Car.wheel_rl.Rpm = 50;
		Car.wheel_rr.Rpm = 20;
		Car.FixedUpdate();
		// With the rear locker on, the left wheel's share is its fraction of the pair's load, and
		// both wheels end at the same revs.
		float load = Car.wheel_rl.weight / (Car.wheel_rl.weight + Car.wheel_rr.weight);
		Assert.Equal(0.5f * load * Vehicle_Control.rear_power, Vehicle_Control.pow_rl, 4);
		Assert.Equal(Car.wheel_rl.Rpm, Car.wheel_rr.Rpm);
	}

	[Fact]
	public void GearsShiftUpAndDownWithTheRevsAndIntoReverseAtRest()
	{
		Game();
		void Spin(float revs) { foreach (Wheel_Collider w in Wheels) w.Rpm = w.move_rpm = revs; }
		Vehicle_Control.cur_gear = 0;
		// Revs of 99.5 percent of max_rpm in gear 0 shift up to gear 1.
		Spin(0.995f * Car.max_rpm / Car.gear[0]);
		Car.FixedUpdate();
		Assert.Equal(1, Vehicle_Control.cur_gear);
		// At 80 percent the next step shifts back down to gear 0.
		Spin(0.8f * Car.max_rpm / Car.gear[0]);
		Car.FixedUpdate();
		Assert.Equal(0, Vehicle_Control.cur_gear);
		Spin(0);
		// The key is held only for one step and cleared, so later tests see no input.
		UnityEngine.Input.held.Add(UnityEngine.KeyCode.DownArrow);
		Car.FixedUpdate();
		UnityEngine.Input.held.Clear();
		// At rest, Down shifts into reverse, gear 6, with the reverse lights on.
		Assert.True(Vehicle_Control.cur_gear == 6 && Car.reverse_left.enabled);
	}

	[Fact]
	public void TheLimiterCutsPowerAndBrakesPastTenPercentOverTheTopRevs()
	{
		Game();
		Vehicle_Control.cur_gear = 0;
		Vehicle_Control.is_parked = false;
		// 20 percent over the top revs of gear 0 with throttle held.
		foreach (Wheel_Collider w in Wheels) w.Rpm = 1.2f * Car.max_rpm / Car.gear[0];
		UnityEngine.Input.held.Add(UnityEngine.KeyCode.UpArrow);
		Car.FixedUpdate();
		UnityEngine.Input.held.Clear();
		// Past the limit power is cut and each wheel brakes at 1.44 times the car's brake.
		Assert.All(Wheels, w => Assert.True(w.power == 0 && Math.Abs(w.brake - Car.brake * 1.44f) < 0.01f));
		foreach (Wheel_Collider w in Wheels) w.Rpm = 1.05f * Car.max_rpm / Car.gear[0];
		Car.FixedUpdate();
		// At 5 percent over, within the ten percent margin, the brake stays under the car's brake.
		Assert.All(Wheels, w => Assert.True(w.brake < Car.brake));
	}
}

public class TutorialRuleTests
{
	/// <summary>
	/// One throttle step in gear 0 at the given revs, with the rear-left wheel's slip set.
	/// </summary>
	static void Step(float revs, float rearSlip)
	{
		foreach (Wheel_Collider w in Wheels) w.Rpm = w.move_rpm = revs;
		Car.wheel_rl.longitudional_slip = rearSlip;
		Vehicle_Control.cur_gear = 0;
		UnityEngine.Input.held.Add(UnityEngine.KeyCode.UpArrow);
		Car.FixedUpdate();
		UnityEngine.Input.held.Clear();
	}

	[Fact]
	public void SpeedFallingUnderThrottleShowsTheSecondDialogAndAStarvedWheelTheFourth()
	{
		Game(() => Global.tutorial = 3);
		// Ten steps at stage 3 with revs falling from 60 to 51 under throttle set the tutorial
		// flag.
		for (int i = 0; i < 10; i++) Step(60 - i, 0);
		Assert.True(Global.show_tutorial);
		Run("frames 1");
		// The flagged dialog shows on the next frame and pauses time.
		Assert.True(Y("tutorial_dialog2") == 0 && Time.timeScale == 0);

		Game(() => Global.tutorial = 1);
		// At stage 1, nine steps with the rear-left slip at 10 are not enough; the tenth sets the
		// flag and dialog 4 follows.
		for (int i = 0; i < 9; i++) Step(10, 10);
		Assert.False(Global.show_tutorial);
		Step(10, 10);
		Assert.True(Global.show_tutorial);
		Run("frames 1");
		Assert.True(Y("tutorial_dialog4") == 0 && Time.timeScale == 0);
	}
}
