/*
 * Drives a player vehicle from tilt, arrow-key and touch input. Start copies per-car camera,
 * suspension, grip and upgrade settings onto the wheel colliders and lays out the HUD. Each
 * FixedUpdate then updates the gyro HUD, derives speed and engine rpm from the wheels, picks a
 * gear, splits drive power across the wheels through the differentials, and sets brakes, lights,
 * engine pitch, tutorial and achievement flags. It ends by reading touches into pedal for the next
 * step, placing the chase camera and fading the boundary walls. Most state is static, so the last
 * car to run Start owns it.
 */
using UnityEngine;

[System.Serializable]
public class Vehicle_Control : MonoBehaviour {
	/// <summary>
	/// Ratios indexed by cur_gear: 0 up to gear_nr-2 are forward gears, 6 is reverse and 7 is park.
	/// Every one of them is read as gear[cur_gear], so the array needs at least eight entries.
	/// </summary>
	public float[] gear;

	public Wheel_Collider wheel_rl;
	public Wheel_Collider wheel_rr;
	public Wheel_Collider wheel_rl2;
	public Wheel_Collider wheel_rr2;
	public Wheel_Collider wheel_fl;
	public Wheel_Collider wheel_fr;
	public int car_id;
	public int power = 1;
	public int steer = 1;
	public int brake = 1;
	public float max_rpm = 1f;
	public int gear_nr = 1;
	public static int car_id_stat;
	/// <summary>
	/// Current gear index, using the same layout as gear; FixedUpdate copies it to Global.gear.
	/// </summary>
	public static int cur_gear = 1;
	public static float cur_speed = 1f;
	public static float pedal = 1f;
	public static float pow_rl;
	public static float pow_rr;
	public static float pow_fl;
	public static float pow_fr;
	public static float cur_rpm;
	public static int move_rpm;
	public static float prev_rpm;
	public static bool rear_lock = false;
	public static bool front_lock = false;
	public static float rear_power;
	public static float front_power;
	public static int cur_car = 1;
	/// <summary>
	/// Countdown in seconds after a gear change; drive power is only applied once it falls below
	/// zero.
	/// </summary>
	public static float gearchange = 0.5f;
	public static Transform car;
	public static Vector3 velocity = new Vector3(0f, 0f, 0f);
	public static Vector3 prev_velocity = new Vector3(0f, 0f, 0f);
	/// <summary>
	/// 1.5 while Lockers.low_engage is set, otherwise 1; it scales both the reported rpm and the
	/// drive power.
	/// </summary>
	public static float low_engage = 1f;
	public static float weight_ratio;
	public static float angle_col;
	public Vector3 last_velocity = new Vector3(0f, 0f, 0f);
	public Vector3 acceleration = new Vector3(0f, 0f, 0f);

	public static Vector3 cam_pos = new Vector3(0f, 0f, 0f);
	public static float cam_dist = 0;
	public static float cam_height = 0;
	public static int touched_move = -1;

	public MeshRenderer brake_left;
	public MeshRenderer brake_right;
	public MeshRenderer reverse_left;
	public MeshRenderer reverse_right;
	public static Vector3 camera_angle = new Vector3(0f, 0f, 0f);

	public static int st_x;
	public static int st_y;

	public static bool upshift = false;
	public static float power_multiplier = 1f;
	
	// GYRO STUFF
	public static float vert_angle = 0;
	/// <summary>
	/// is_parked holds the car in gear 7. park_pedal becomes true once the pedal reads 0, so a
	/// pedal held while the car parks does not release it straight away.
	/// </summary>
	public static bool is_parked;
	public static bool park_pedal = false;
	public static float hor_blink = 0;
	public static float vert_blink = 0;
	public static float vert_alpha;
	public static float hor_alpha;
	public Transform ui_speedometer;
	public Transform ui_tachometer;
	public GUITexture ui_gyro_main;
	public Transform ui_gyro_hor;
	public Transform ui_gyro_vert;
	public GUITexture ui_tach;
	public UITexture ui_gyro_hor_ui;
	public UITexture ui_gyro_vert_ui;
	public Material wall1;
	public Material wall2;
	public Material wall3;
	public Material wall4;

	public static bool did_brake;
	
	// Suspension stuff
	public static float susp_dist = 0;
	public static float tire_trac = 0;
	/// <summary>
	/// Rows 0, 1 and 2 track the throttle, brake and camera fingers. Column 0 holds the fingerId
	/// (-1 when free), columns 1 and 2 the last x and y, and column 3 marks that the finger was
	/// seen this step.
	/// </summary>
	public int[,] touch_info = new int[20,5];
	public static int touch_prev_x;
	public static int touch_prev_y;
	public static int speed_last = 0;
	public static int speed_refresh;
	public static int slip_refresh = -1;
	public static bool can_engage_low = false;
	public static float air_time = 0;
	public static int rotat = 1;
	
	// SOUND STUFF
	public AudioSource engine_sound;
	public void Start () {
		touch_info[0,0] = -1;
		touch_info[1,0] = -1;
		touch_info[2,0] = -1;
		
		if (MenuManager.sound_state) { engine_sound.enabled = true; }

		speed_last = 0;
		speed_refresh = -1;

		touch_info[0,4] = -1;

		// The static car is the transform every FixedUpdate reads, so this must run before the
		// first physics step.
		car = this.transform;
		car.GetComponent<Rigidbody>().isKinematic = false;
		car_id_stat = car_id;
		cur_gear = 0;
		cur_speed = 0f;
		// Parenting the camera to the car lets FixedUpdate position it in local space behind the
		// car.
		Camera.main.transform.parent = car;
		camera_angle = new Vector3(15, 180, 0);
		Camera.main.transform.localEulerAngles = new Vector3(15, 180, 0);
		// Aktivace kol
		wheel_fl.GetComponent<Wheel_Collider>().enabled = true;
		wheel_fr.GetComponent<Wheel_Collider>().enabled = true;
		wheel_rl.GetComponent<Wheel_Collider>().enabled = true;
		wheel_rr.GetComponent<Wheel_Collider>().enabled = true;
		if (car_id == 5) { 
			wheel_rl2.GetComponent<Wheel_Collider>().enabled = true;
			wheel_rr2.GetComponent<Wheel_Collider>().enabled = true;
		}
		
		if (car_id == 1) {
			cam_dist = 6.5f;
			cam_height = 1.5f;
			car.GetComponent<Rigidbody>().centerOfMass = new Vector3(0f, 0.7f, -0.8f);
			susp_dist = 0.55f;
			tire_trac = 1.5f;
			// Each car reads its own row of installed_upgrades: column 0 for engine, column 1 for
			// suspension, column 2 for tyres. Level 2 or 3 replaces the base value, and any other
			// value keeps the defaults set just above.
			if (MenuManager.installed_upgrades[1,0] == 2) { power = 350; max_rpm = 7000; }
			if (MenuManager.installed_upgrades[1,0] == 3) { power = 500; max_rpm = 8000; }
			if (MenuManager.installed_upgrades[1,1] == 2) { susp_dist = 0.7f; }
			if (MenuManager.installed_upgrades[1,1] == 3) { susp_dist = 0.85f; }
			if (MenuManager.installed_upgrades[1,2] == 2) { tire_trac = 0.8f; }
			if (MenuManager.installed_upgrades[1,2] == 3) { tire_trac = 1f; }
		}

		if (car_id == 2) {
			cam_dist = 8f;
			cam_height = 2.5f;
			car.GetComponent<Rigidbody>().centerOfMass = new Vector3(-0.0435065f, 0.9f, -1f);
			susp_dist = 0.65f;
			tire_trac = 1f;
			if (MenuManager.installed_upgrades[3,0] == 2) { power = 470; }
			if (MenuManager.installed_upgrades[3,0] == 3) { power = 650; max_rpm = 7000; }
			if (MenuManager.installed_upgrades[3,1] == 2) { susp_dist = 0.85f; }
			if (MenuManager.installed_upgrades[3,1] == 3) { susp_dist = 1.05f; }
			if (MenuManager.installed_upgrades[3,2] == 2) { tire_trac = 1f; }
			if (MenuManager.installed_upgrades[3,2] == 3) { tire_trac = 1.3f; }
		}

		if (car_id == 3) {
			cam_dist = 8.75f;
			cam_height = 2.5f;
			car.GetComponent<Rigidbody>().centerOfMass = new Vector3(0f, 1.2f, -1.2f);
			susp_dist = 0.45f;
			tire_trac = 2f;
			if (MenuManager.installed_upgrades[2,0] == 2) { power = 900; max_rpm = 7000; }
			if (MenuManager.installed_upgrades[2,0] == 3) { power = 1300; max_rpm = 8500; }
			if (MenuManager.installed_upgrades[2,1] == 2) { susp_dist = 0.55f; }
			if (MenuManager.installed_upgrades[2,1] == 3) { susp_dist = 0.7f; }
			if (MenuManager.installed_upgrades[2,2] == 2) { tire_trac = 0.8f; }
			if (MenuManager.installed_upgrades[2,2] == 3) { tire_trac = 1f; }
		}

		if (car_id == 4) {
			cam_dist = 6f;
			cam_height = 2f;
			car.GetComponent<Rigidbody>().centerOfMass = new Vector3(-0.1468506f, 0.65f, -0.5f);
			susp_dist = 0.5f;
			tire_trac = 1f;
			if (MenuManager.installed_upgrades[0,0] == 2) { power = 230; }
			if (MenuManager.installed_upgrades[0,0] == 3) { power = 300; max_rpm = 6500; }
			if (MenuManager.installed_upgrades[0,1] == 2) { susp_dist = 0.6f; }
			if (MenuManager.installed_upgrades[0,1] == 3) { susp_dist = 0.7f; }
			if (MenuManager.installed_upgrades[0,2] == 2) { tire_trac = 0.7f; }
			if (MenuManager.installed_upgrades[0,2] == 3) { tire_trac = 0.9f; }
		}

		if (car_id == 5) {
			cam_dist = 10.5f;
			cam_height = 3f;
			car.GetComponent<Rigidbody>().centerOfMass = new Vector3(0.01f, 1.05f, -1f);
			susp_dist = 0.7f;
			tire_trac = 2f;
			if (MenuManager.installed_upgrades[4,0] == 2) { power = 1300; }
			if (MenuManager.installed_upgrades[4,0] == 3) { power = 2000; }
			if (MenuManager.installed_upgrades[4,1] == 2) { susp_dist = 0.9f; }
			if (MenuManager.installed_upgrades[4,1] == 3) { susp_dist = 1.1f; }
			if (MenuManager.installed_upgrades[4,2] == 2) { tire_trac = 1.3f; }
			if (MenuManager.installed_upgrades[4,2] == 3) { tire_trac = 1.6f; }
			wheel_rl2.longitudional_grip = tire_trac;
			wheel_rl2.suspension_distance = susp_dist;
			wheel_rr2.longitudional_grip = tire_trac;
			wheel_rr2.suspension_distance = susp_dist;
		}

		// The chosen grip and suspension travel go onto every wheel. For car 5 the extra rear pair
		// is written here again, after being written inside its own block.
		wheel_rl.longitudional_grip = tire_trac;
		wheel_rl.suspension_distance = susp_dist;
		wheel_rr.longitudional_grip = tire_trac;
		wheel_rr.suspension_distance = susp_dist;
		wheel_fl.longitudional_grip = tire_trac;
		wheel_fl.suspension_distance = susp_dist;
		wheel_fr.longitudional_grip = tire_trac;
		wheel_fr.suspension_distance = susp_dist;
		if (car_id == 5) {
			wheel_rl2.longitudional_grip = tire_trac;
			wheel_rl2.suspension_distance = susp_dist;
			wheel_rr2.longitudional_grip = tire_trac;
			wheel_rr2.suspension_distance = susp_dist;
		}

		Camera.main.transform.localPosition = cam_pos;

		Vector3 position = ui_speedometer.localPosition;
		// Places the speedometer by aspect ratio. For 16:9, 425 × 1.778 − 212.5 ≈ 543, and the
		// tachometer mirrors it at about −543.
		position.x = 425f * Screen.width / Screen.height - 212.5f;
		ui_speedometer.localPosition = position;

		position = ui_tachometer.localPosition;
		position.x = -425f * Screen.width / Screen.height + 212.5f;
		ui_tachometer.localPosition = position;
		
		Rect inset = ui_tach.pixelInset;
		// Sizes the tachometer as a square half the screen height, and the gyro below as a square
		// 0.3 of the height, inset by 0.1 of the height from the corner.
		inset.width = Screen.height * 0.5f;
		ui_tach.pixelInset = inset;
		
		inset = ui_tach.pixelInset;
		inset.height = Screen.height * 0.5f;
		ui_tach.pixelInset = inset;
		
		inset = ui_gyro_main.pixelInset;
		inset.width = Screen.height * 0.3f;
		ui_gyro_main.pixelInset = inset;
		
		inset = ui_gyro_main.pixelInset;
		inset.height = Screen.height * 0.3f;
		ui_gyro_main.pixelInset = inset;
		
		inset = ui_gyro_main.pixelInset;
		inset.x = Screen.height * 0.1f;
		ui_gyro_main.pixelInset = inset;
		
		inset = ui_gyro_main.pixelInset;
		inset.y = Screen.height * 0.1f;
		ui_gyro_main.pixelInset = inset;
		
	}
	
	// Main loop
	public void Update () {
		// Pauses the engine sound while the game is paused, and resumes it when time runs at
		// normal speed and sound is on in the menu.
		if (Time.timeScale == 0 && engine_sound.isPlaying) {
			engine_sound.Pause();
		}
		if (Time.timeScale == 1 && engine_sound.isPlaying == false && MenuManager.sound_state) {
			engine_sound.Play();
		}
	}
	
	// Main physics loop
	public void FixedUpdate () {
		if (Checkpoint.show_arrow && Time.timeScale == 1)
			Global.level_time += Time.fixedDeltaTime;
		
		// Roll as a signed angle: eulerAngles gives 0..360, so 350 becomes −10. It is then clamped
		// to ±50 for the HUD.
		vert_angle = car.eulerAngles.z;
		
		if (vert_angle > 180)
			vert_angle -= 360;
		
		if (vert_angle > 50) vert_angle = 50;
		if (vert_angle < -50) vert_angle = -50;
		
		// Blink step grows with the square of the angle, e.g. 40° gives 1600/20000 = 0.08 per
		// step. The sign of the previous step sets the direction; Mathf.Sign(0) is 1, so it starts
		// upward. Alpha bounces between 0 and 1 and is held at 1 below 30°.
		hor_blink = vert_angle*vert_angle*Mathf.Sign(hor_blink)/20000;
		hor_alpha += hor_blink;
		
		if (hor_alpha > 1) { hor_alpha = 1; hor_blink = -hor_blink; }
		if (hor_alpha < 0) { hor_alpha = 0; hor_blink = -hor_blink; }
		if (Mathf.Abs(vert_angle) < 30) hor_alpha = 1;
		
		Vector3 gyro_angles = ui_gyro_hor.eulerAngles;
		gyro_angles.z = vert_angle;
		ui_gyro_hor.eulerAngles = gyro_angles;
		
		// Tint toward red with tilt: 15° gives 0.5, so the colour is (1, 0.5, 0.5), and 30° or
		// more gives pure red.
		angle_col = Mathf.Abs(vert_angle)/30f;
		if (angle_col > 1) angle_col = 1;
		
		ui_gyro_hor_ui.color = new Color(1, 1-angle_col, 1-angle_col, hor_alpha);
		
		
		vert_angle = car.eulerAngles.x;
		
		if (vert_angle > 180)
			vert_angle -= 360;
		
		if (vert_angle > 50) vert_angle = 50;
		if (vert_angle < -50) vert_angle = -50;
		
		vert_blink = vert_angle*vert_angle*Mathf.Sign(vert_blink)/20000;
		vert_alpha += vert_blink;
		
		if (vert_alpha > 1) { vert_alpha = 1; vert_blink = -vert_blink; }
		if (vert_alpha < 0) { vert_alpha = 0; vert_blink = -vert_blink; }
		if (Mathf.Abs(vert_angle) < 30) vert_alpha = 1;
		
		Vector3 gyro_position = ui_gyro_vert.localPosition;
		gyro_position.y = 175 + vert_angle*1.5f;
		ui_gyro_vert.localPosition = gyro_position;
		
		angle_col = Mathf.Abs(vert_angle)/30f;
		if (angle_col > 1) angle_col = 1;
		
		ui_gyro_vert_ui.color = new Color(1, 1-angle_col, 1-angle_col, vert_alpha);
		
		
		front_lock = Lockers.front_lock;
		rear_lock = Lockers.rear_lock;
		
		if (Lockers.low_engage) low_engage = 1.5f;
		else low_engage = 1f;
		
		// weight_ratio falls back to 1 when the ratio leaves 0.01..10, for example when all wheels
		// are off the ground and their weights are near zero.
		weight_ratio = GetComponent<Rigidbody>().mass / (wheel_rl.weight + wheel_rr.weight + wheel_fl.weight + wheel_fr.weight);
		if (weight_ratio > 10) weight_ratio = 1;
		if (weight_ratio < 0.01f) weight_ratio = 1;
		
		// Nastaveni odbocek
		wheel_fl.angle = 0;
		wheel_fr.angle = 0;
		
		// Squared tilt steering. Acceleration.x 0.3 gives 0.3 × 0.3 × 7 = 0.63, and 0.4 gives
		// 1.12, which clamps to 1. rotat flips the sign when the device is turned over.
		float angle = Input.acceleration.x*Mathf.Abs(Input.acceleration.x)*7*rotat;
		
		if (angle > 1) angle = 1;
		if (angle < -1) angle = -1;
		
		wheel_fl.angle = steer*angle;
		wheel_fr.angle = steer*angle;
		
		// Device held past ±0.6 on y switches landscape side and flips the steering sign to match.
		if (Input.acceleration.y > 0.6f) {
			rotat = -1;
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		
		if (Input.acceleration.y < -0.6f) {
			rotat = 1;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		
		// Keys override the pedal and tilt steering for this step only. pedal is reset to 0
		// further down, before touch input is read.
		if (Input.GetKey (KeyCode.UpArrow)) {
			pedal = 1f;
		}
		if (Input.GetKey (KeyCode.DownArrow)) {
			pedal = -1f;
		}
		if (Input.GetKey (KeyCode.LeftArrow)) {
			wheel_fl.angle = -steer;
			wheel_fr.angle = -steer;
			
		}
		if (Input.GetKey (KeyCode.RightArrow)) {
			wheel_fl.angle = steer;
			wheel_fr.angle = steer;
		}
		if (pedal == 0) park_pedal = true;
		// Set rotational and move rpm gear mode rpms
		cur_speed = (wheel_rl.Rpm + wheel_rr.Rpm + wheel_fl.Rpm + wheel_fr.Rpm) / 240 * 2 * 3.14f * wheel_rl.radius * 3.6f;
		cur_rpm = (wheel_rl.Rpm + wheel_rr.Rpm + wheel_fl.Rpm + wheel_fr.Rpm) / 4 * gear[cur_gear]*low_engage;
		
		// In reverse the rpm is made positive. A reverse gear turning forward reads as 1000, and
		// 1000 is the floor for every gear.
		if (cur_rpm > 0 && cur_gear == 6) cur_rpm = 1000;
		if (cur_rpm < 0 && cur_gear == 6) cur_rpm = -cur_rpm;
		if (cur_rpm < 1000) cur_rpm = 1000;
		move_rpm = (int)((wheel_rl.move_rpm + wheel_rr.move_rpm + wheel_fl.move_rpm + wheel_fr.move_rpm) / 4 * gear[cur_gear]*low_engage);
		
		float cur_speed_move = (wheel_rl.move_rpm + wheel_rr.move_rpm + wheel_fl.move_rpm + wheel_fr.move_rpm) / 240 * 2 * 3.14f * wheel_rl.radius * 3.6f;
		
		// Engine rpm the car would have one gear lower, based on wheel move_rpm. In first gear it
		// is −1, so the downshift test below cannot fire.
		if (cur_gear > 0)
			prev_rpm = (wheel_rl.move_rpm + wheel_rr.move_rpm + wheel_fl.move_rpm + wheel_fr.move_rpm) / 4 * gear[cur_gear-1]*low_engage;
		else
			prev_rpm = -1;
		
		// Downshift when the lower gear would run under 85% of max_rpm, and upshift when move_rpm
		// passes 99% of max. With max_rpm 7000 that means below 5950 and above 6930.
		if (prev_rpm < max_rpm*0.85f && cur_gear > 0 && cur_gear < 6) {
			cur_gear -= 1;
			gearchange = 0.2f;
		}
		
		if (move_rpm > max_rpm*0.99f && cur_gear < gear_nr-2) {
			cur_gear += 1;
			gearchange = 0.2f;
		}
		
		// Throttle while in reverse and not moving backwards switches to first gear. Brake while
		// nearly stopped in a forward gear switches to reverse.
		if (pedal > 0 && cur_gear == 6 && cur_speed > -1f) {
			cur_gear = 0;
			gearchange = 0.2f;
		}
		
		if (pedal < 0 && cur_speed_move < 10 && cur_speed < 1f && cur_gear < 6) {
			cur_gear = 6;
			gearchange = 0.2f;
		}

		// Rolling more than 10 km/h against the selected direction with no opposing pedal snaps
		// the gear to match the rolling direction.
		if (cur_gear == 6 && cur_speed_move > 10 && pedal >= 0) cur_gear = 0;
		if (cur_gear < 6 && cur_speed_move < -10 && pedal <= 0) cur_gear = 6;
		
		if (gearchange >= 0) {
			gearchange -= Time.deltaTime;
		}
		
		// Vrati prave brzdici kolo do pohybu
		if (Mathf.Abs(wheel_rl.Rpm) < 1) wheel_rl.Rpm = Mathf.Sign(wheel_rl.Rpm);
		if (Mathf.Abs(wheel_rr.Rpm) < 1) wheel_rr.Rpm = Mathf.Sign(wheel_rr.Rpm);
		if (Mathf.Abs(wheel_fl.Rpm) < 1) wheel_fl.Rpm = Mathf.Sign(wheel_fl.Rpm);
		if (Mathf.Abs(wheel_fr.Rpm) < 1) wheel_fr.Rpm = Mathf.Sign(wheel_fr.Rpm);
		
		// Rear axle share of drive. Above 10 km/h it is front over rear rpm; at 1100 against 1000
		// the rear gets 1.1 and the front 0.9. Below that speed it is twice the rear weight
		// fraction, so 600 of 1000 gives 1.2. It is clamped to 0.1..1.9, and the two shares always
		// sum to 2.
		if (cur_speed > 10)
			rear_power = (wheel_fl.Rpm + wheel_fr.Rpm) / (wheel_rl.Rpm + wheel_rr.Rpm);
		else
			rear_power = 2*(wheel_rl.weight + wheel_rr.weight) / (wheel_rl.weight+wheel_rr.weight+wheel_fl.weight+wheel_fr.weight);
		if (rear_power < 0.1f) rear_power = 0.1f;
		if (rear_power > 1.9f) rear_power = 1.9f;
		
		front_power = 2 - rear_power;
		
		// LSD
		if (rear_lock==true) {
			if (cur_speed > 10) {
				// Locked axle: the left share is 4·rr⁴/(rl+rr)⁴, so equal speeds give 0.25 each.
				// With rl at 500 and rr at 700 the left gets about 0.463 and the right 0.037. Both
				// wheels are then forced to the lower Rpm.
				pow_rl = 4 * Mathf.Pow(wheel_rr.Rpm, 4) / Mathf.Pow(wheel_rl.Rpm + wheel_rr.Rpm, 4);
				if (pow_rl > 0.5f) pow_rl = 0.5f;
				pow_rr = 0.5f - pow_rl;
			}
			else {
				pow_rl = 0.5f * Mathf.Abs(wheel_rl.weight / (wheel_rl.weight + wheel_rr.weight));
				pow_rr = 0.5f - pow_rl;
			}
			
			if (wheel_rl.Rpm > wheel_rr.Rpm) wheel_rl.Rpm = wheel_rr.Rpm; else wheel_rr.Rpm = wheel_rl.Rpm;
		}
		
		// TraDiff
		else {
			// Open axle: 0.25 each while neither wheel slips past 1. If the left slips at 2, the
			// right gets 0.25/2 = 0.125 and the left 0.375. Each axle's two shares total 0.5
			// before the axle share is applied.
			if (wheel_rl.longitudional_slip <= 1f && wheel_rr.longitudional_slip <= 1f) {
				pow_rl = 0.25f;
				pow_rr = 0.25f;
			}
			else
				if (wheel_rl.longitudional_slip > 1f) {
					pow_rr = 0.25f / wheel_rl.longitudional_slip;
					pow_rl = 0.5f - pow_rr;
				}
				else {
					pow_rl = 0.25f / wheel_rr.longitudional_slip;
					pow_rr = 0.5f - pow_rl;
				}
		}
		
		pow_rl *= rear_power;
		pow_rr *= rear_power;
		
		if (front_lock==true) {
			if (cur_speed > 10) {
				pow_fl = 4 * Mathf.Pow(wheel_fr.Rpm, 4) / Mathf.Pow(wheel_fl.Rpm + wheel_fr.Rpm, 4);
				if (pow_fl > 0.5f) pow_fl = 0.5f;
				pow_fr = 0.5f - pow_fl;
			}
			else {
				pow_fl = 0.5f * Mathf.Abs(wheel_fl.weight / (wheel_fl.weight + wheel_fr.weight));
				pow_fr = 0.5f - pow_fl;
			}
			
			if (wheel_fl.Rpm > wheel_fr.Rpm) wheel_fl.Rpm = wheel_fr.Rpm; else wheel_fr.Rpm = wheel_fl.Rpm;
		}
		
		// TraDiff
		else {
			if (wheel_fl.longitudional_slip <= 1f && wheel_fr.longitudional_slip <= 1f) {
				pow_fl = 0.25f;
				pow_fr = 0.25f;
			}
			else
				if (wheel_fl.longitudional_slip > 1f) {
					pow_fr = 0.25f / wheel_fl.longitudional_slip;
					pow_fl = 0.5f - pow_fr;
				}
				else {
					pow_fl = 0.25f / wheel_fr.longitudional_slip;
					pow_fr = 0.5f - pow_fl;
				}
		}
		
		pow_fl *= front_power;
		pow_fr *= front_power;
		
		// Car 5 has six driven wheels, so each share is scaled by 2/3 to keep total drive
		// comparable.
		if (car_id == 5) {
			pow_fl = pow_fl*2/3;
			pow_fr = pow_fr*2/3;
			pow_rl = pow_rl*2/3;
			pow_rr = pow_rr*2/3;
		}
		
		// Drive is applied in three cases: throttle in a forward gear, brake in reverse, or any
		// pedal while parked. The first two also need rpm under max and the shift countdown
		// expired.
		if ((cur_rpm < max_rpm && gearchange < 0 && cur_gear < 6 && pedal > 0) || (cur_gear == 6 && cur_rpm < max_rpm && gearchange < 0 && pedal < 0) || (cur_gear == 7 && pedal != 0)) {
			// Leaving park needs a pedal press that came after the pedal was released. The pedal
			// sign then chooses first gear or reverse.
			if (is_parked == true && park_pedal == true) {
				is_parked = false;
				if (pedal > 0) cur_gear = 0;
				if (pedal < 0) cur_gear = 6;
			}
			
			if (is_parked == false) {
				upshift = false;
				// Above 80% of max rpm, torque blends toward the next gear. At max_rpm the term
				// equals power·(g[n]−g[n+1]), so the wheels get exactly power·g[n+1]. With max
				// 7000 and rpm 6300 the blend factor is 0.5.
				if (cur_rpm > max_rpm*0.8f && cur_gear < gear_nr-2) power_multiplier = power*(gear[cur_gear]-gear[cur_gear+1])*(1-(max_rpm-cur_rpm)/(max_rpm*0.2f));
				else power_multiplier = 1;
				
				wheel_rl.power = -((power*gear[cur_gear]) - power_multiplier)*pow_rl*low_engage*pedal;
				wheel_rr.power = -((power*gear[cur_gear]) - power_multiplier)*pow_rr*low_engage*pedal;
				wheel_fl.power = -((power*gear[cur_gear]) - power_multiplier)*pow_fl*low_engage*pedal;
				wheel_fr.power = -((power*gear[cur_gear]) - power_multiplier)*pow_fr*low_engage*pedal;
				if (car_id == 5) {
					wheel_rl2.power = -(power*pow_rl*gear[cur_gear])*low_engage*pedal;
					wheel_rr2.power = -(power*pow_rr*gear[cur_gear])*low_engage*pedal;
				}
			}
		}
		else {
			// With no drive and the car almost still (under 5 km/h) with the pedal released, it
			// parks in gear 7. Power is zeroed in every non-drive case.
			if (Mathf.Abs(cur_speed_move) < 5 && !is_parked && cur_rpm < max_rpm && pedal == 0) {
				is_parked = true;
				park_pedal = false;
				cur_gear = 7;
			}
			
			wheel_rl.power = 0;
			wheel_rr.power = 0;
			wheel_fl.power = 0;
			wheel_fr.power = 0;
			if (car_id == 5) {
				wheel_rl2.power = 0;
				wheel_rr2.power = 0;
			}
		}
		
		// Brakes
		did_brake = false;
		// Brakes apply when the pedal opposes the gear's direction, or while parked. Rear wheels
		// get brake/1.5, which is two thirds of the front force. Brake lights follow.
		if ((pedal > 0 && cur_gear == 6) || ((pedal < 0 && cur_gear != 6) || is_parked == true)) {
			did_brake = true;
			wheel_rl.brake = brake/1.5f;
			wheel_rr.brake = brake/1.5f;
			wheel_fl.brake = brake;
			wheel_fr.brake = brake;
			if (car_id == 5) {
				wheel_rl2.brake = brake/1.5f;
				wheel_rr2.brake = brake/1.5f;
			}
			brake_left.enabled = true;
			brake_right.enabled = true;
		}
		else {
			brake_left.enabled = false;
			brake_right.enabled = false;
   			wheel_rl.brake = 0;
			wheel_rr.brake = 0;
			wheel_fl.brake = 0;
			wheel_fr.brake = 0;
			if (car_id == 5) {
				wheel_rl2.brake = 0;
				wheel_rr2.brake = 0;
			}
		}
		
		// Coasting with the pedal off outside park adds a light drag of brake/10 on every wheel.
		if (pedal == 0 && cur_gear != 7 && !did_brake) {
			if (car_id == 5) {
				wheel_rl2.brake = brake/10f;
				wheel_rr2.brake = brake/10f;
			}
			wheel_rl.brake = brake/10f;
			wheel_rr.brake = brake/10f;
			wheel_fl.brake = brake/10f;
			wheel_fr.brake = brake/10f;
		}
		
		Global.speed = (int) cur_speed;
		
		Global.rpm = (int) cur_rpm;
		Global.gear = cur_gear;
		
		can_engage_low = false;
		// Low range multiplies rpm by 1.5, so it is only offered when that stays under max_rpm. In
		// a forward gear the check uses the rpm gear 5 would give; park always allows it.
		if (cur_gear < 6) { if (Mathf.Abs(move_rpm*1.5f*gear[5]/gear[cur_gear]) < max_rpm) can_engage_low = true; }
		else { if (cur_gear == 6 && Mathf.Abs(move_rpm*1.5f) < max_rpm) can_engage_low = true; if (cur_gear == 7) can_engage_low = true; }
		
		if (cur_gear == 6) {
			reverse_left.enabled = true;
			reverse_right.enabled = true;
		}
		else {
			reverse_left.enabled = false;
			reverse_right.enabled = false;
		}
		
		// Emergency limiter
		if (cur_rpm > max_rpm*1.1f) {
			if (car_id == 5) {
				wheel_rl2.power = 0;
				wheel_rr2.power = 0;
				wheel_rl2.brake = brake*Mathf.Pow(cur_rpm/max_rpm,2);
				wheel_rr2.brake = brake*Mathf.Pow(cur_rpm/max_rpm,2);
			}
			wheel_rl.power = 0;
			wheel_rr.power = 0;
			wheel_fl.power = 0;
			wheel_fr.power = 0;
			wheel_rl.brake = brake*Mathf.Pow(cur_rpm/max_rpm,2);
			wheel_rr.brake = brake*Mathf.Pow(cur_rpm/max_rpm,2);
			wheel_fl.brake = brake*Mathf.Pow(cur_rpm/max_rpm,2);
			wheel_fr.brake = brake*Mathf.Pow(cur_rpm/max_rpm,2);
		}
		
		// The clamp comes after the limiter and before pitch, so only the sound sees the capped
		// value. For car 4, 4000 rpm gives pitch 0.66 + 3000/3000 = 1.66.
		if (cur_rpm > 10000) cur_rpm = 10000;
		
		if (car_id == 4) engine_sound.pitch = 0.66f + (cur_rpm - 1000)/3000;
		if (car_id == 1) engine_sound.pitch = 0.5f + (cur_rpm - 1000)/2800;
		if (car_id == 3) engine_sound.pitch = 0.66f + (cur_rpm - 1000)/3200;
		if (car_id == 2) engine_sound.pitch = 0.5f + (cur_rpm - 1000)/4000;
		if (car_id == 5) engine_sound.pitch = 0.66f + (cur_rpm - 1000)/3700;
		// tutorial speed
		if (pedal == 1 && Global.tutorial == 3 && cur_gear == 0 && cur_rpm < 4500 && Mathf.Abs(cur_speed - cur_speed_move) < 1f && Mathf.Abs(wheel_fl.angle) < 5) {
			if (speed_refresh < 0) {
				speed_refresh = 10;
				speed_last = (int)cur_speed;
			}
			
			speed_refresh -= 1;
			
			if (speed_refresh == 0 && cur_speed < speed_last) Global.show_tutorial = true;
		}
		
		else speed_refresh = -1;
		
		// tutorial slipping
		if ((pow_rl < 0.05f || pow_rr < 0.05f || pow_fl < 0.05f || pow_fr < 0.05f) && cur_speed_move < 5 && Global.tutorial == 1) {
				
			// Counts 10 steps in which some wheel gets under 5% of drive while barely moving. At
			// zero it raises the tutorial, then keeps counting down past zero until the condition
			// clears and resets to −1.
			if (slip_refresh == -1) slip_refresh = 10;
				
			slip_refresh -= 1;
				
			if (slip_refresh == 0) Global.show_tutorial = true;
		}
			
		else slip_refresh = -1;

		// airtime
		if (wheel_fl.weight < 1 && wheel_fr.weight < 1 && wheel_rl.weight < 1 && wheel_rr.weight < 1)
			air_time += Time.fixedDeltaTime;
		else
			air_time = 0;
		
		// achievements
		
		int levels_completed = 0;
		// Counts completed levels over the first 20 entries. The else-if chain grants at most one
		// achievement per step, saves settings and hands Global.google a value for that
		// achievement.
		for (int i = 0; i < 20; i++) if (MenuManager.completed_levels[i] == 1) levels_completed++;
		
		if (MenuManager.achiev[0] == 0 && levels_completed >= 1) {
			MenuManager.achiev[0] = 1;
			MenuManager.save_set();
			Global.google = -10;
		}
		else if (MenuManager.achiev[1] == 0 && levels_completed >= 10) {
			MenuManager.achiev[1] = 1;
			MenuManager.save_set();
			Global.google = -11;
		}
		else if (MenuManager.achiev[2] == 0 && levels_completed >= 20) {
			MenuManager.achiev[2] = 1;
			MenuManager.save_set();
			Global.google = -12;
		}
		else if (MenuManager.achiev[3] == 0 && Global.speed >= 240) {
			MenuManager.achiev[3] = 1;
			MenuManager.save_set();
			Global.google = -13;
		}
		else if (MenuManager.achiev[4] == 0 && air_time >= 5) {
			MenuManager.achiev[4] = 1;
			MenuManager.save_set();
			Global.google = -14;
		}
		
		// Input methods
		int touch_id = 0;
		// pedal is rebuilt from touches here. It is read at the top of the next FixedUpdate, after
		// the arrow keys get a chance to override it.
		pedal = 0;
		
		// TOUCH
		if (Input.touches.Length > 0) {	
			// Clears the seen flags so that any tracked finger missing from this step's touches is
			// released after the loop.
			touch_info[0,3] = 0;
			touch_info[1,3] = 0;
			touch_info[2,3] = 0;
			
			for (int i = 0; i < Input.touchCount; i++) {
				st_x = (int)Input.touches[i].position.x;
				st_y = (int)Input.touches[i].position.y;
				touch_id = Input.touches[i].fingerId;
				
				if (touch_id == touch_info[0,0]) {
					touch_info[0,3] = 1;
					pedal = 1;
					// The throttle finger is released on lift or when it slides into the left
					// half; the brake finger likewise when it slides into the right half.
					if (st_x < Screen.width/2 || Input.touches[i].phase == TouchPhase.Ended) {
						touch_info[0,0] = -1;
						pedal = 0;
					}
				}
				
				else
				if (touch_id == touch_info[1,0]) {
					touch_info[1,3] = 1;
					pedal = -1;
					if (st_x > Screen.width/2 || Input.touches[i].phase == TouchPhase.Ended) {
						touch_info[1,0] = -1;
						pedal = 0;
					}
				}
				
				else
				if (touch_id == touch_info[2,0]) {
					touch_info[2,3] = 1;
					if (Input.touches[i].phase == TouchPhase.Moved) {
						// Dragging rotates the camera by a tenth of a degree per pixel. Pitch is
						// held to 10..90: values wrapped above 200 (below zero) or under 10 snap
						// to 10.
						camera_angle.y += (st_x - touch_info[2,1])/10f;
						camera_angle.x -= (st_y - touch_info[2,2])/10f;
						if (camera_angle.x > 200 || camera_angle.x < 10) camera_angle.x = 10;
						if (camera_angle.x > 90 && camera_angle.x <= 200) camera_angle.x = 90;
						
						Camera.main.transform.localEulerAngles = camera_angle;
						touch_info[2,1] = st_x;
						touch_info[2,2] = st_y;
					}
					if (Input.touches[i].phase == TouchPhase.Ended) touch_info[2,0] = -1;
				}
				
				else if (st_y < Screen.height*4f/5f) {
					if (st_x < Screen.width/4f) {
						if (touch_info[1,0] == -1 && Input.touches[i].phase != TouchPhase.Ended) {
							touch_info[1,3] = 1;
							touch_info[1,0] = touch_id;
							pedal = -1;
						}
					}
					
					else
					if (st_x < Screen.width*3f/4f) {
						if (touch_info[2,0] == -1 && Input.touches[i].phase != TouchPhase.Ended) {
							touch_info[2,3] = 1;
							touch_info[2,0] = touch_id;
							touch_info[2,1] = st_x;
							touch_info[2,2] = st_y;
						}	
					}
					
					else {
						if (touch_info[0,0] == -1 && Input.touches[i].phase != TouchPhase.Ended) {
							touch_info[0,3] = 1;
							touch_info[0,0] = touch_id;
							pedal = 1;
						}
					}
				}
			}
			
			if (touch_info[0,3] == 0) {
				touch_info[0,0] = -1;
				if (pedal == 1) pedal = 0;
			}
			
			if (touch_info[1,3] == 0) {
				touch_info[1,0] = -1;
				if (pedal == -1) pedal = 0;
			}
			
			if (touch_info[2,3] == 0) touch_info[2,0] = -1;
		} else {
			touch_info[0,0] = -1;
			touch_info[1,0] = -1;
			touch_info[2,0] = -1;
		}
		
		// camera orientation
		Camera.main.transform.localEulerAngles = camera_angle;
		
		// The camera leans against the car's pitch. A nose-down pitch of 30 lowers camera pitch by
		// 10, while a pitch of 350 (−10) raises it by 1.
		if (car.localEulerAngles.x < 180) {
			float cam_rotx = Camera.main.transform.localEulerAngles.x - car.localEulerAngles.x/3;
			Vector3 camera_angles = Camera.main.transform.localEulerAngles;
			camera_angles.x = cam_rotx;
			Camera.main.transform.localEulerAngles = camera_angles;
		}
		else {
			float cam_rotx = Camera.main.transform.localEulerAngles.x - (car.localEulerAngles.x - 360)/10;
			Vector3 camera_angles = Camera.main.transform.localEulerAngles;
			camera_angles.x = cam_rotx;
			Camera.main.transform.localEulerAngles = camera_angles;
		}
		
		// Height is set first, then the camera is pulled back along its own forward by cam_dist.
		// The result is kept as the base local position.
		Camera.main.transform.localPosition = new Vector3(0, cam_height, 0);
		Camera.main.transform.position -= Camera.main.transform.forward*cam_dist;
		
		cam_pos = Camera.main.transform.localPosition;
		
		// Velocity change is scaled by 1/0.01 and accumulated with sign reversed, decaying by 1.02
		// each step. The camera is then shifted by a thousandth of it, so it lags behind
		// acceleration. A change of 0.1 m/s gives 10 and a shift of 0.01.
		Vector3 velocity_change = (car.GetComponent<Rigidbody>().velocity - last_velocity)/0.01f;
		acceleration /= 1.02f;
		acceleration -= velocity_change;
		last_velocity = GetComponent<Rigidbody>().velocity;
		
		Camera.main.transform.localPosition = cam_pos;
		Camera.main.transform.position += acceleration/1000;

		
		float alp_wall;

			// Each wall fades in over 250 units near its bound: wall1 below z 300, wall2 above x
			// −300, wall3 beyond z 4680, wall4 beyond x −2520. For example z 175 gives alpha 0.5
			// on wall1; outside a band the alpha is 0.
			if (car.position.z < 300) {
				alp_wall = (300 - car.position.z)/250;
				Color color = wall1.color;
				color.a = alp_wall;
				wall1.color = color;
			}
			else {
				alp_wall = 0;
				Color color = wall1.color;
				color.a = alp_wall;
				wall1.color = color;
			}
			
			if (car.position.x > -300) {
				alp_wall = (car.position.x + 300)/250;
				Color color = wall2.color;
				color.a = alp_wall;
				wall2.color = color;
			}
			else {
				alp_wall = 0;
				Color color = wall2.color;
				color.a = alp_wall;
				wall2.color = color;
			}
			
			if (car.position.z > 4680) {
				alp_wall = (car.position.z - 4680)/250;
				Color color = wall3.color;
				color.a = alp_wall;
				wall3.color = color;
			}
			else {
				alp_wall = 0;
				Color color = wall3.color;
				color.a = alp_wall;
				wall3.color = color;
			}
			
			if (car.position.x < -2520) {
				alp_wall = (-car.position.x - 2520)/250;
				Color color = wall4.color;
				color.a = alp_wall;
				wall4.color = color;
			}
			else {
				alp_wall = 0;
				Color color = wall4.color;
				color.a = alp_wall;
				wall4.color = color;
			}
	}
	
	public void Main () {
		
	}	
}
