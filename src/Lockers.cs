/*
 * Runs the in-race HUD for the driving scene. It handles the differential-lock and low-range
 * toggles, the race picker, the checkpoint-based race start and the reset, and the garage, pause
 * and race-complete dialogs, which OnGUI draws while the `dialog` field is non-zero. Panels are
 * hidden by moving their transforms to a y (or x) of 10000 and shown by setting y back to 0, with
 * the gyro at -350. Pausing sets Time.timeScale to 0, and most button handlers do nothing unless
 * it is exactly 1. Start picks the active car and resets the static flags. Update then checks each
 * frame for a finished race, keeps the timer text current, releases the car after a reset and
 * moves the tutorial forward.
 */
using UnityEngine;

[System.Serializable]
public class Lockers : MonoBehaviour {
	[System.NonSerialized]
	public static bool rear_lock;
	[System.NonSerialized]
	public static bool front_lock;
	[System.NonSerialized]
	public static bool low_engage;
	public Texture rear_locked;
	public Texture rear_unlocked;
	public Texture front_locked;
	public Texture front_unlocked;
	public UITexture rear_locker;
	public UITexture front_locker;
	public Texture low_engaged;
	public Texture low_disengaged;
	public UITexture low_but;
	/// <summary>
	/// Frame countdown that keeps the car's Rigidbody kinematic just after start_race or reset
	/// places it; Update makes the car physical again when the count reaches 0.
	/// </summary>
	public int reset_val;
	/// <summary>
	/// Selects which OnGUI dialog is drawn: 0 none, 1 garage confirmation, 2 race paused, 3 race
	/// complete.
	/// </summary>
	public int dialog;
	public Transform car1;
	public Transform car2;
	public Transform car3;
	public Transform car4;
	public Transform car5;
	/// <summary>
	/// Root transforms of the races, indexed by cur_race; start_race raises the chosen root to y =
	/// 0, and the pause dialog's Exit button sinks it to y = -10000.
	/// </summary>
	public Transform[] race_transform = new Transform[20];
	public Transform races;
	public Transform main_buttons;
	public Transform energy_bar;
	public Transform gyro;
	public Transform race_compl;
	public Transform accelerate_tr;
	public Transform brake_tr;
	public Transform tutorial_dialog1;
	public Transform tutorial_dialog2;
	public Transform tutorial_dialog3;
	public Transform tutorial_dialog4;
	[System.NonSerialized]
	public static int cur_race = -1;
	[System.NonSerialized]
	public static Transform cur_race_trans;
	[System.NonSerialized]
	public static bool is_racing;
	[System.NonSerialized]
	public static int pedal_tutorial;
	public UnityEngine.UI.Text ui_time;
	public AudioSource low_fail;
	public UILabel ui_complete_time;
	public UILabel ui_complete_target_time;
	public UILabel ui_complete_base_money;
	public UILabel ui_bonus_penalty;
	public UILabel ui_complete_time_bonus;
	public UILabel ui_complete_clean_bonus;
	public UILabel ui_complete_total;
	[System.NonSerialized]
	public static int complete_time;
	[System.NonSerialized]
	public static int complete_target;
	[System.NonSerialized]
	public static int complete_base_money;
	[System.NonSerialized]
	public static int complete_time_bonus;
	[System.NonSerialized]
	public static int complete_clean_bonus;
	[System.NonSerialized]
	public static int complete_total;
	/// <summary>
	/// Lock overlays for the race buttons, indexed like race_transform; open_races sets indices
	/// 1..19 and never changes index 0.
	/// </summary>
	public UITexture[] ui_level_lock = new UITexture[20];

	/// <summary>
	/// Immediate-mode GUI that can run several times per frame; GUI.Button returns true only on the
	/// event that completes a click. Each closing branch sets dialog to 0, puts the HUD back and
	/// sets timeScale to 1, because the code that opened the dialog hid the HUD and paused.
	/// </summary>
	public void OnGUI (){
		GUIStyle style;
		GUIStyle button;
		Vector3 pos;
		if(dialog==1){
			// Centred box, for example at 1920x1080: x 480, y 405, 960 wide and 270 high. Integer
			// division happens before multiplying, so odd screen sizes round down.
			GUI.Box(new Rect(Screen.width/4, Screen.height/8*3, Screen.width/2, Screen.height/4), new GUIContent());
			style=GUI.skin.GetStyle("Label");
			style.fontSize=Screen.height/24;
			style.normal.textColor=Color.white;
			style.alignment=TextAnchor.UpperCenter;
			GUI.Label(new Rect(Screen.width/4, Screen.height/8*3+5, Screen.width/2, Screen.height/8), "Are you sure you want to jump to the garage?", style);
			button=GUI.skin.GetStyle("Button");
			button.fontSize=Screen.height/32;
			if(GUI.Button(new Rect(Screen.width/16*5, Screen.height/8*5-Screen.height/14, Screen.width/8, Screen.height/16), "Yes", button)){
				dialog=0;
				// Time.timeScale is global and survives a scene load, so it is set back to 1 here
				// because garage() paused the game.
				Application.LoadLevel("menu");
				Time.timeScale=1;
			}
			if(GUI.Button(new Rect(Screen.width/16*9, Screen.height/8*5-Screen.height/14, Screen.width/8, Screen.height/16), "No", button)){
				dialog=0;
				pos = main_buttons.localPosition;
				pos.y = 0;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 0;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = -350;
				gyro.localPosition = pos;
				Time.timeScale=1;
			}
		}
		if(dialog==2){
			GUI.Box(new Rect(Screen.width/4, Screen.height/8*3, Screen.width/2, Screen.height/4), new GUIContent());
			style=GUI.skin.GetStyle("Label");
			style.fontSize=Screen.height/24;
			style.normal.textColor=Color.white;
			style.alignment=TextAnchor.UpperCenter;
			GUI.Label(new Rect(Screen.width/4, Screen.height/8*3+5, Screen.width/2, Screen.height/8), "Race Paused", style);
			button=GUI.skin.GetStyle("Button");
			button.fontSize=Screen.height/32;
			// Three buttons at 9/32, 14/32 and 19/32 of the width, each 4/32 wide, with a 1/32 gap
			// between them.
			if(GUI.Button(new Rect(Screen.width/32*9, Screen.height/8*5-Screen.height/14, Screen.width/8, Screen.height/16), "Resume", button)){
				dialog=0;
				pos = main_buttons.localPosition;
				pos.y = 0;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 0;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = -350;
				gyro.localPosition = pos;
				Time.timeScale=1;
			}
			if(GUI.Button(new Rect(Screen.width/32*14, Screen.height/8*5-Screen.height/14, Screen.width/8, Screen.height/16), "Restart", button)){
				// Restarts the same race, because cur_race still holds the index set when the race
				// began.
				start_race();
				dialog=0;
				pos = main_buttons.localPosition;
				pos.y = 0;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 0;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = -350;
				gyro.localPosition = pos;
				Time.timeScale=1;
			}
			if(GUI.Button(new Rect(Screen.width/32*19, Screen.height/8*5-Screen.height/14, Screen.width/8, Screen.height/16), "Exit", button)){
				// Sinks the race root far below zero so that start_race's y > 0 checkpoint test no
				// longer matches it. It also clears show_arrow, which stops the timer and makes
				// Update set is_racing to false.
				pos = cur_race_trans.position;
				pos.y = -10000;
				cur_race_trans.position = pos;
				cur_race = -1;
				Checkpoint.show_arrow=false;
				dialog=0;
				pos = main_buttons.localPosition;
				pos.y = 0;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 0;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = -350;
				gyro.localPosition = pos;
				Time.timeScale=1;
			}
		}
		// Race-complete dialog, opened by Update; closing it also lifts the results panel
		// race_compl out of view.
		if(dialog==3){
			button=GUI.skin.GetStyle("Button");
			button.fontSize=Screen.height/24;
			if(GUI.Button(new Rect(Screen.width/2-Screen.height/3-Screen.height/10, Screen.height*8/10, Screen.height/3, Screen.height/12), "Continue", button)){
				dialog=0;
				pos = main_buttons.localPosition;
				pos.y = 0;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 0;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = -350;
				gyro.localPosition = pos;
				pos = race_compl.localPosition;
				pos.y = 10000;
				race_compl.localPosition = pos;
				Time.timeScale=1;
			}
			if(GUI.Button(new Rect(Screen.width/2+Screen.height/10, Screen.height*8/10, Screen.height/3, Screen.height/12), "Restart", button)){
				dialog=0;
				pos = main_buttons.localPosition;
				pos.y = 0;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 0;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = -350;
				gyro.localPosition = pos;
				pos = race_compl.localPosition;
				pos.y = 10000;
				race_compl.localPosition = pos;
				Time.timeScale=1;
				// The race index is taken from Global.prev_race, which start_race stored, because
				// start_race needs cur_race to be a valid array index.
				cur_race = Global.prev_race;
				start_race();
			}
		}
	}
	/// <summary>
	/// Records that the accelerator was pressed and hides its hint. If the brake was already
	/// pressed (-2), both are done and the countdown starts at 50.
	/// </summary>
	public void accelerator_tutorial (){
		if(pedal_tutorial==0)
			pedal_tutorial = -1;
		if(pedal_tutorial==-2)
			pedal_tutorial = 50;
		Vector3 pos = accelerate_tr.localPosition;
		pos.y = 10000;
		accelerate_tr.localPosition = pos;
	}
	/// <summary>
	/// Mirror of accelerator_tutorial: the brake alone gives -2, and the brake after the
	/// accelerator (-1) gives 50.
	/// </summary>
	public void brake_tutorial (){
		if(pedal_tutorial==0)
			pedal_tutorial = -2;
		if(pedal_tutorial==-1)
			pedal_tutorial = 50;
		Vector3 pos = brake_tr.localPosition;
		pos.y = 10000;
		brake_tr.localPosition = pos;
	}
	/// <summary>
	/// Starts race cur_race. It resets the timer and the clean bonus, raises that race's root to y
	/// = 0 and hides the race list. It then puts the car above the active "check0" checkpoint,
	/// facing relative to the active "check1", and restores the HUD and unpauses.
	/// </summary>
	public void start_race (){
		complete_clean_bonus=5;
		Global.prev_race = cur_race;
		Global.level_time=0;
		// Global.cur_level is 1-based, so race index 0 is level 1.
		Global.cur_level = cur_race+1;
		Vector3 pos;
		Vector3 angles;
		pos = race_transform[cur_race].position;
		pos.y = 0;
		race_transform[cur_race].position = pos;
		cur_race_trans = race_transform[cur_race];
		pos = races.position;
		pos.y = 10000;
		races.position = pos;
		// Only checkpoints above y = 0 belong to the raised race; a race root sunk to -10000 by
		// Exit fails this test. If several objects pass, the last one found wins.
		GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("check0");
		for(int i = 0; i < checkpoints.Length; ++i){
			GameObject check = checkpoints[i];
			if(check.transform.position.y>0){
				Checkpoint.cur_check = check.transform;
				Checkpoint.cur_checkpoint = 0;
				Checkpoint.show_arrow = true;
				Vehicle_Control.car.position = check.transform.position;
				pos = Vehicle_Control.car.position;
				// The car is placed 2 units above the checkpoint, all rotation is cleared, and it
				// is held kinematic for two Updates (reset_val = 2) so it is not moved by physics
				// while it settles.
				pos.y = Vehicle_Control.car.position.y+2;
				Vehicle_Control.car.position = pos;
				Vehicle_Control.car.eulerAngles = new Vector3(0,0,0);
				Vehicle_Control.car.GetComponent<Rigidbody>().isKinematic = true;
				reset_val=2;
			}
		}
		checkpoints = GameObject.FindGameObjectsWithTag("check1");
		for(int i = 0; i < checkpoints.Length; ++i){
			GameObject check = checkpoints[i];
			if(check.transform.position.y>0){
				// LookAt turns the car toward the next checkpoint. Then 180 degrees is added to
				// the yaw and pitch and roll are cleared, so the stored rotation is the opposite
				// of LookAt's facing, kept level.
				Vehicle_Control.car.LookAt(check.transform);
				angles = Vehicle_Control.car.eulerAngles;
				angles.y = Vehicle_Control.car.eulerAngles.y+180;
				Vehicle_Control.car.eulerAngles = angles;
				angles = Vehicle_Control.car.eulerAngles;
				angles.x = 0;
				Vehicle_Control.car.eulerAngles = angles;
				angles = Vehicle_Control.car.eulerAngles;
				angles.z = 0;
				Vehicle_Control.car.eulerAngles = angles;
			}
		}
		pos = races.localPosition;
		pos.y = 10000;
		races.localPosition = pos;
		pos = main_buttons.localPosition;
		pos.y = 0;
		main_buttons.localPosition = pos;
		pos = energy_bar.localPosition;
		pos.y = 0;
		energy_bar.localPosition = pos;
		pos = gyro.localPosition;
		pos.y = -350;
		gyro.localPosition = pos;
		Time.timeScale=1;
	
	}
	/// <summary>
	/// race1 to race20 map to cur_race 0 to 19 and only differ in that index.
	/// </summary>
	public void race1 (){
		cur_race=0;
		start_race();
	}
	public void race2 (){
		cur_race=1;
		start_race();
	}
	public void race3 (){
		cur_race=2;
		start_race();
	}
	public void race4 (){
		cur_race=3;
		start_race();
	}
	public void race5 (){
		cur_race=4;
		start_race();
	}
	public void race6 (){
		cur_race=5;
		start_race();
	}
	public void race7 (){
		cur_race=6;
		start_race();
	}
	public void race8 (){
		cur_race=7;
		start_race();
	}
	public void race9 (){
		cur_race=8;
		start_race();
	}
	public void race10 (){
		cur_race=9;
		start_race();
	}
	public void race11 (){
		cur_race=10;
		start_race();
	}
	public void race12 (){
		cur_race=11;
		start_race();
	}
	public void race13 (){
		cur_race=12;
		start_race();
	}
	public void race14 (){
		cur_race=13;
		start_race();
	}
	public void race15 (){
		cur_race=14;
		start_race();
	}
	public void race16 (){
		cur_race=15;
		start_race();
	}
	public void race17 (){
		cur_race=16;
		start_race();
	}
	public void race18 (){
		cur_race=17;
		start_race();
	}
	public void race19 (){
		cur_race=18;
		start_race();
	}
	public void race20 (){
		cur_race=19;
		start_race();
	}
	/// <summary>
	/// Closes the race list without starting a race and unpauses, which undoes the hiding and
	/// pausing done by open_races.
	/// </summary>
	public void exit_race (){
		Vector3 pos;
		pos = races.localPosition;
		pos.y = 10000;
		races.localPosition = pos;
		pos = main_buttons.localPosition;
		pos.y = 0;
		main_buttons.localPosition = pos;
		pos = energy_bar.localPosition;
		pos.y = 0;
		energy_bar.localPosition = pos;
		pos = gyro.localPosition;
		pos.y = -350;
		gyro.localPosition = pos;
		Time.timeScale=1;
	
	}
	/// <summary>
	/// This and the other toggles only work while timeScale is exactly 1, so clicks made during a
	/// pause or dialog are ignored.
	/// </summary>
	public void toggle_front_diff (){
		if(Time.timeScale==1)
			if(front_lock){
				front_lock=false;
				front_locker.mainTexture=front_unlocked;
			}else{
				front_lock=true;
				front_locker.mainTexture=front_locked;
			}
	}
	public void toggle_rear_diff (){
		if(Time.timeScale==1)
			if(rear_lock){
				rear_lock=false;
				rear_locker.mainTexture=rear_unlocked;
			}else{
				rear_lock=true;
				rear_locker.mainTexture=rear_locked;
			}
	}
	/// <summary>
	/// Disengaging always works. Engaging needs Vehicle_Control.can_engage_low; when that is false,
	/// the fail sound plays only if MenuManager.sound_state is on.
	/// </summary>
	public void toggle_low (){
		if(Time.timeScale==1)
			if(low_engage){
				low_engage=false;
				low_but.mainTexture=low_disengaged;
			}else if(Vehicle_Control.can_engage_low){
				low_engage=true;
				low_but.mainTexture=low_engaged;
			}else if(MenuManager.sound_state)
				low_fail.Play();
	}
	/// <summary>
	/// Opens the garage confirmation, pauses, and moves the three HUD panels out of view; OnGUI's
	/// Yes or No branch undoes this.
	/// </summary>
	public void garage (){
		if(Time.timeScale==1){
			dialog=1;
			Time.timeScale=0;
			Vector3 pos;
			pos = main_buttons.localPosition;
			pos.y = 10000;
			main_buttons.localPosition = pos;
			pos = energy_bar.localPosition;
			pos.y = 10000;
			energy_bar.localPosition = pos;
			pos = gyro.localPosition;
			pos.y = 10000;
			gyro.localPosition = pos;
		}
	}
	/// <summary>
	/// Puts the car back at Checkpoint.reset, turned relative to the active checkpoint tagged
	/// "check" plus Checkpoint.cur_checkpoint, and holds it kinematic for two Updates.
	/// </summary>
	public void reset (){
		GameObject[] checkpoints;
		Vector3 angles;
		if(Time.timeScale==1){
			// Each reset costs one step of the clean bonus, which start_race sets to 5.
			complete_clean_bonus--;
			Vehicle_Control.car.position = Checkpoint.reset;
			checkpoints = GameObject.FindGameObjectsWithTag("check" + Checkpoint.cur_checkpoint);
			// Rotation is cleared before the loop, so if no checkpoint of that tag is above y = 0,
			// the car stays level and faces world zero yaw.
			Vehicle_Control.car.eulerAngles = Vector3.zero;
			for(int i = 0; i < checkpoints.Length; ++i){
				GameObject check = checkpoints[i];
				if(check.transform.position.y>0){
					Vehicle_Control.car.LookAt(check.transform);
					angles = Vehicle_Control.car.eulerAngles;
					angles.y = Vehicle_Control.car.eulerAngles.y+180;
					Vehicle_Control.car.eulerAngles = angles;
					angles = Vehicle_Control.car.eulerAngles;
					angles.x = 0;
					Vehicle_Control.car.eulerAngles = angles;
					angles = Vehicle_Control.car.eulerAngles;
					angles.z = 0;
					Vehicle_Control.car.eulerAngles = angles;
				}
			}
			Vehicle_Control.car.GetComponent<Rigidbody>().isKinematic = true;
			reset_val=2;
		}
	}
	/// <summary>
	/// Opens the race list when no race is running, or the pause dialog when one is running.
	/// Tutorial stage 4 is allowed through even while paused, because Update pauses the game when
	/// it shows tutorial_dialog1.
	/// </summary>
	public void open_races (){
		if(Global.tutorial==4||Time.timeScale==1){
			int level;
			Vector3 pos;
			if(!is_racing){
				// Leaving stage 4 here moves the tutorial on to stage 3, hides its dialog and
				// saves the progress through MenuManager.save_set.
				if(Global.tutorial==4){
					Global.tutorial = 3;
					Global.show_tutorial = false;
					MenuManager.save_set();
					pos = tutorial_dialog1.localPosition;
					pos.y = 10000;
					tutorial_dialog1.localPosition = pos;
				}
				pos = races.localPosition;
				pos.y = 0;
				races.localPosition = pos;
				pos = main_buttons.localPosition;
				pos.y = 10000;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 10000;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = 10000;
				gyro.localPosition = pos;
				Time.timeScale=0;
				// Race index `level` is locked until race `level - 1` is completed; for example,
				// the lock on index 3 shows while completed_levels[2] is 0.
				level=1;
				while(level<20){
					if(MenuManager.completed_levels[level-1]==0)
						ui_level_lock[level].enabled = true;
					else
						ui_level_lock[level].enabled = false;
					++level;
				}
			}else{
				// During a race this only pauses and shows dialog 2; race state is not touched
				// until a button is chosen.
				dialog=2;
				pos = main_buttons.localPosition;
				pos.y = 10000;
				main_buttons.localPosition = pos;
				pos = energy_bar.localPosition;
				pos.y = 10000;
				energy_bar.localPosition = pos;
				pos = gyro.localPosition;
				pos.y = 10000;
				gyro.localPosition = pos;
				Time.timeScale=0;
			}
		}
	}
	/// <summary>
	/// Closes every tutorial dialog and pedal hint (the hints are moved on x), restores the HUD,
	/// unpauses, moves the tutorial down one stage and saves.
	/// </summary>
	public void tutorial_quit (){
		Vector3 pos;
		pos = tutorial_dialog1.localPosition;
		pos.y = 10000;
		tutorial_dialog1.localPosition = pos;
		pos = tutorial_dialog2.localPosition;
		pos.y = 10000;
		tutorial_dialog2.localPosition = pos;
		pos = tutorial_dialog3.localPosition;
		pos.y = 10000;
		tutorial_dialog3.localPosition = pos;
		pos = tutorial_dialog4.localPosition;
		pos.y = 10000;
		tutorial_dialog4.localPosition = pos;
		pos = accelerate_tr.localPosition;
		pos.x = 10000;
		accelerate_tr.localPosition = pos;
		pos = brake_tr.localPosition;
		pos.x = 10000;
		brake_tr.localPosition = pos;
		pos = main_buttons.localPosition;
		pos.y = 0;
		main_buttons.localPosition = pos;
		pos = energy_bar.localPosition;
		pos.y = 0;
		energy_bar.localPosition = pos;
		pos = gyro.localPosition;
		pos.y = -350;
		gyro.localPosition = pos;
		Time.timeScale=1;
		Global.tutorial--;
		Global.show_tutorial = false;
		MenuManager.save_set();
	}
	/// <summary>
	/// Sets up the scene. It clears the completion flag and the pedal state, and on the first
	/// tutorial stage (5) moves to stage 4 and lays out the pedal hints. It then resets the static
	/// flags and chooses the car before placing it at the fixed spawn point.
	/// </summary>
	public void Start (){
		Global.race_complete = false;
		pedal_tutorial = 0;
		Global.show_tutorial = false;
		if(Global.tutorial == 5){
			Global.tutorial = 4;
			Vector3 pos;
			Vector3 scale;
			// Uses world position instead of localPosition, unlike the other show and hide code.
			pos = main_buttons.position;
			pos.y = 10000;
			main_buttons.position = pos;
			pos = energy_bar.position;
			pos.y = 10000;
			energy_bar.position = pos;
			pos = gyro.position;
			pos.y = 10000;
			gyro.position = pos;
			scale = accelerate_tr.localScale;
			// Width scales with the aspect ratio; at 1920x1080 it is 700*1920/1080/1360, about
			// 0.915.
			scale.x = 700.0f*Screen.width/Screen.height/1360;
			accelerate_tr.localScale = scale;
			pos = accelerate_tr.localPosition;
			// At 1920x1080 this is about 622.2 - 180*0.915, so about 457.5; the brake hint sits at
			// the same distance on the left.
			pos.x = 350.0f*Screen.width/Screen.height-180*accelerate_tr.localScale.x;
			accelerate_tr.localPosition = pos;
			scale = brake_tr.localScale;
			scale.x = 700.0f*Screen.width/Screen.height/1360;
			brake_tr.localScale = scale;
			pos = brake_tr.localPosition;
			pos.x = -350.0f*Screen.width/Screen.height+180*brake_tr.localScale.x;
			brake_tr.localPosition = pos;
		}
		dialog=0;
		cur_race = -1;
		rear_lock=false;
		front_lock=false;
		low_engage=false;
		is_racing=false;
		// MenuManager.cur_car chooses which of the five cars gets its Vehicle_Control enabled and
		// becomes Vehicle_Control.car, the transform that the rest of this class moves.
		if(MenuManager.cur_car==1){
			car1.GetComponent<Vehicle_Control>().enabled = true;
			Vehicle_Control.car = car1;
		}else if(MenuManager.cur_car==2){
			car2.GetComponent<Vehicle_Control>().enabled = true;
			Vehicle_Control.car = car2;
		}else if(MenuManager.cur_car==3){
			car3.GetComponent<Vehicle_Control>().enabled = true;
			Vehicle_Control.car = car3;
		}else if(MenuManager.cur_car==4){
			car4.GetComponent<Vehicle_Control>().enabled = true;
			Vehicle_Control.car = car4;
		}else if(MenuManager.cur_car==5){
			car5.GetComponent<Vehicle_Control>().enabled = true;
			Vehicle_Control.car = car5;
		}
		Vehicle_Control.car.position = new Vector3(-1270, 40, 1433);
		Vehicle_Control.car.eulerAngles = new Vector3(0,0,0);
	}
	/// <summary>
	/// Runs every frame even when paused, because timeScale does not stop Update, so the results
	/// panel, the timer, the reset countdown and the tutorial checks keep working while the game is
	/// stopped.
	/// </summary>
	public void Update (){
		string time_text;
		int minutes;
		int seconds;
		Vector3 pos;
		// The completion flag is cleared as soon as it is read, so the results are filled in and
		// the pause is applied only once per finished race.
		if(Global.race_complete){
			Global.race_complete = false;
			dialog=3;
			pos = energy_bar.localPosition;
			pos.y = 10000;
			energy_bar.localPosition = pos;
			pos = gyro.localPosition;
			pos.y = 10000;
			gyro.localPosition = pos;
			pos = race_compl.localPosition;
			pos.y = 0;
			race_compl.localPosition = pos;
			Time.timeScale=0;
			time_text = string.Empty;
			// Seconds become m:ss; for example, 125 gives seconds 5 and minutes 2, which shows as
			// "2:05".
			minutes = complete_time;
			seconds = minutes % 60;
			minutes /= 60;
			if(seconds<10)
				time_text = minutes + ":0" + seconds;
			else
				time_text = minutes + ":" + seconds;
			ui_complete_time.text = time_text;
			minutes = complete_target;
			seconds = minutes % 60;
			minutes /= 60;
			if(seconds<10)
				time_text = minutes + ":0" + seconds;
			else
				time_text = minutes + ":" + seconds;
			ui_complete_target_time.text = time_text;
			ui_complete_base_money.text = "+$" + complete_base_money;
			// A negative time bonus is shown as a penalty, with the sign moved in front of the
			// dollar sign; for example, -30 shows as "-$30".
			if(complete_time_bonus>=0){
				ui_complete_time_bonus.text = "+$" + complete_time_bonus;
				ui_bonus_penalty.text = "Time Bonus";
			}else{
				ui_complete_time_bonus.text = "-$" + (-complete_time_bonus);
				ui_bonus_penalty.text = "Time Penalty";
			}
			ui_complete_clean_bonus.text = "+$" + complete_clean_bonus;
			ui_complete_total.text = "$" + complete_total;
		}
		if(Checkpoint.show_arrow&&Time.timeScale==1){
			time_text = string.Empty;
			// The float race time is cut down to whole seconds, so 65.9 shows as "1:05". The label
			// is cleared whenever no race is running or the game is paused.
			minutes = (int)Global.level_time;
			seconds = minutes % 60;
			minutes /= 60;
			if(seconds<10)
				time_text = ":0" + seconds;
			else
				time_text = ":" + seconds;
			time_text = minutes + time_text;
			ui_time.text = time_text;
			ui_time.fontSize = (int)(0.1f*Screen.height);
		}else
			ui_time.text = string.Empty;
		// After reset_val is set to 2, two Updates bring it to 0, the third makes the car physical
		// again and leaves it at -1, where it stays until the next reset.
		if(reset_val==0)
			Vehicle_Control.car.GetComponent<Rigidbody>().isKinematic = false;
		if(reset_val>=0)
			reset_val--;
		is_racing = Checkpoint.show_arrow;
		// Each tutorial stage from 4 down to 1 shows its own dialog (1 to 4) and pauses once
		// show_tutorial is raised. The flag is cleared at once so the dialog is opened by a single
		// frame.
		if(Global.tutorial==4&&Global.show_tutorial){
			pos = accelerate_tr.localPosition;
			pos.x = 10000;
			accelerate_tr.localPosition = pos;
			pos = brake_tr.localPosition;
			pos.x = 10000;
			brake_tr.localPosition = pos;
			pos = main_buttons.localPosition;
			pos.y = 0;
			main_buttons.localPosition = pos;
			pos = tutorial_dialog1.localPosition;
			pos.y = 0;
			tutorial_dialog1.localPosition = pos;
			Time.timeScale=0;
			Global.show_tutorial = false;
		}
		if(Global.tutorial==3&&Global.show_tutorial){
			pos = tutorial_dialog2.localPosition;
			pos.y = 0;
			tutorial_dialog2.localPosition = pos;
			Time.timeScale=0;
			Global.show_tutorial = false;
		}
		if(Global.tutorial==2&&Global.show_tutorial){
			pos = tutorial_dialog3.localPosition;
			pos.y = 0;
			tutorial_dialog3.localPosition = pos;
			Time.timeScale=0;
			Global.show_tutorial = false;
		}
		if(Global.tutorial==1&&Global.show_tutorial){
			pos = tutorial_dialog4.localPosition;
			pos.y = 0;
			tutorial_dialog4.localPosition = pos;
			Time.timeScale=0;
			Global.show_tutorial = false;
		}
		// The pedal counter drops by 1 per frame from 50. When it reaches 1 during stage 4,
		// show_tutorial is raised, so the stage 4 dialog shows about 49 frames after both pedals
		// were pressed.
		if(pedal_tutorial>1)
			pedal_tutorial--;
		if(pedal_tutorial==1&&Global.tutorial==4)
			Global.show_tutorial = true;
		// In stage 2, the tutorial dialog is raised whenever no race is running and the game is
		// not paused.
		if(Checkpoint.show_arrow==false&&Global.tutorial==2&&Time.timeScale==1)
			Global.show_tutorial = true;
	}
}
