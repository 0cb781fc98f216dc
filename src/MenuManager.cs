/*
 * Runs the garage menu: it cycles through five showroom vehicles, lets the player equip or buy
 * three-slot power, lift and tire upgrades, unlocks vehicles and writes all progress to a text
 * file. Button handlers act only while no dialog is open. Handlers that need money store a price
 * in required_money and set the static dialog code, which OnGUI then draws as a confirm box or a
 * shortfall box. Confirming changes the static ownership and installed arrays, then calls
 * update_upgrades to refresh markers and suspension and save_set to rewrite the file. Panels and
 * vehicles are shown or hidden by moving their local y or z between 0 or 0.5 and 10000.
 */
using UnityEngine;
using System.IO;//content loading
using UnityEngine.UI;

[System.Serializable]
public partial class MenuManager : MonoBehaviour {

/// <summary>
/// 1-based index of the vehicle on show. Every array lookup subtracts one, so it must stay in 1..5;
/// prev_car and next_car keep it there by wrapping.
/// </summary>
public static int cur_car = 1;
public static bool sound_state;
public static bool music_state;
public static int money;
/// <summary>
/// Codes 9 and 10 are also used, for the vehicle unlock confirmation and its shortfall message. Any
/// nonzero value blocks the guarded handlers, so a dialog must set it back to 0 to release the
/// menu. Code 8 has no button and stays until the scene changes.
/// </summary>
public static int dialog; //0 none 1 purchase power1 2 power2 3 lift1 4 lift2 5 tires1 6 tires 2 7 not enough money 8 loading
/// <summary>
/// car1..car5 are matched to cur_car 1..5 in Start, prev_car, next_car and update_upgrades.
/// </summary>
public Transform car1;
public Transform car2;
public Transform car3;
public Transform car4;
public Transform car5;
/// <summary>
/// Panels are visible at local y 0 and moved away at y 10000.
/// </summary>
public Transform menu_main;
public Transform menu_settings;
public Transform upgrade_main;
public Transform upgrade_engine;
public Transform upgrade_lift;
public Transform upgrade_tires;

/// <summary>
/// The sound and music icons have their texture swapped between the matching on and off textures.
/// </summary>
public UITexture sound;
public UITexture music;
public Texture sound_off;
public Texture sound_on;
public Texture music_off;
public Texture music_on;

/// <summary>
/// One marker per upgrade slot, indexed like the second dimension of the ownership arrays: yellow
/// shows an owned slot, green the installed one.
/// </summary>
public UITexture[] engine_yellow = new UITexture[3];
public UITexture[] engine_green = new UITexture[3];
public UITexture[] lift_yellow = new UITexture[3];
public UITexture[] lift_green = new UITexture[3];
public UITexture[] tire_yellow = new UITexture[3];
public UITexture[] tire_green = new UITexture[3];

/// <summary>
/// Ownership per [vehicle 0..4, slot 0..2]. Slot 0 can only be equipped in this menu, never bought.
/// Slots 1 and 2 are what the dialogs call Stage 1 and Stage 2.
/// </summary>
public static bool[,] power_upgrades = new bool[5,3];
public static bool[,] lift_upgrades = new bool[5,3];
public static bool[,] tire_upgrades = new bool[5,3];
/// <summary>
/// Each value is the installed slot index plus one (1..3), or 0 when none is installed. Component 0
/// is power, 1 is lift and 2 is tires.
/// </summary>
public static int[,] installed_upgrades = new int[5,3];//upgrades that are currently installed array= car,component
/// <summary>
/// save_set writes only the first seven entries. Entries 5 and 6 are set by FixedUpdate.
/// </summary>
public static int[] achiev = new int[10];
public static int[] completed_levels = new int[20];
/// <summary>
/// 0 means locked, which shows the lock overlay; any other value means unlocked. The unlock dialog
/// stores 1.
/// </summary>
public static int[] locked_cars = new int[5];
/// <summary>
/// Slot 1 uses index cur_car-1; slot 2 and unlocking use index cur_car. So vehicle 3 pays 5000 for
/// slot 1 and 20000 for slot 2. For vehicle 5 the index reaches 5, the last of the six entries.
/// </summary>
public static int[] upgrade_price = new int[6]{200,1000,5000,20000,100000,500000};
public static int[] car_prices = new int[5]{0,5000,20000,100000,500000};
/// <summary>
/// -1 means idle. drive sets it to 3, OnGUI counts it down, and FixedUpdate loads the scene once it
/// reads 0.
/// </summary>
public static int load_level_delay = -1;
/// <summary>
/// Set by the handler that opened a dialog. OnGUI shows it in the message and subtracts it from
/// money when Yes is pressed, without checking money again at that point.
/// </summary>
public static int required_money;

/// <summary>
/// Refreshed with the money amount on every FixedUpdate.
/// </summary>
public UILabel ui_money;
/// <summary>
/// Overlay shown in place of menu_main while the current vehicle is locked.
/// </summary>
public Transform car_lock;
/// <summary>
/// Immediate-mode GUI: Unity can call this several times per frame, and each call draws the box for
/// the current dialog code and handles its buttons. All boxes share one layout. At 1280x720 the box
/// spans x 320..960 and y 270..450. Yes and No sit at x 400 and 720, at y 399 (450 minus 720/14 =
/// 51), each 160 by 45.
/// </summary>
void OnGUI(){
	if (dialog==1){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		// GetStyle returns the skin's own style object, so the size, colour and alignment set here
		// stay on the skin's Label style for every later label.
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "Are you sure you want to purchase Stage 1 power upgrade for "+required_money+"$?", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		// Yes is the only way a purchase happens. It equips the bought slot at once, records
		// ownership, takes the money, refreshes the markers and saves, so the purchase survives a
		// restart.
		if (GUI.Button(new Rect(Screen.width/16*5,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "Yes", upgrades)) {
			dialog=0;
			// Value 2 selects power slot 1, the slot that power_2 offers to buy.
			installed_upgrades[cur_car-1,0]=2;
			power_upgrades[cur_car-1,1]=true;
			money-=required_money;
			update_upgrades();
			save_set();
		}
		// No only closes the dialog; nothing is charged or saved.
		if (GUI.Button(new Rect(Screen.width/16*9,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "No", upgrades)) {
			dialog=0;
		}
	}
	if (dialog==2){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "Are you sure you want to purchase Stage 2 power upgrade for "+required_money+"$?", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		if (GUI.Button(new Rect(Screen.width/16*5,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "Yes", upgrades)) {
			dialog=0;
			// Value 3 selects power slot 2, matching power_3.
			installed_upgrades[cur_car-1,0]=3;
			power_upgrades[cur_car-1,2]=true;
			money-=required_money;
			update_upgrades();
			save_set();
		}
		if (GUI.Button(new Rect(Screen.width/16*9,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "No", upgrades)) {
			dialog=0;
		}
	}
	if (dialog==3){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "Are you sure you want to purchase Stage 1 lift kit upgrade for "+required_money+"$?", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		if (GUI.Button(new Rect(Screen.width/16*5,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "Yes", upgrades)) {
			dialog=0;
			// Lift is component 1; value 2 equips lift slot 1.
			installed_upgrades[cur_car-1,1]=2;
			lift_upgrades[cur_car-1,1]=true;
			money-=required_money;
			update_upgrades();
			save_set();
		}
		if (GUI.Button(new Rect(Screen.width/16*9,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "No", upgrades)) {
			dialog=0;
		}
	}
	if (dialog==4){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "Are you sure you want to purchase Stage 2 lift kit upgrade for "+required_money+"$?", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		if (GUI.Button(new Rect(Screen.width/16*5,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "Yes", upgrades)) {
			dialog=0;
			installed_upgrades[cur_car-1,1]=3;
			lift_upgrades[cur_car-1,2]=true;
			money-=required_money;
			update_upgrades();
			save_set();
		}
		if (GUI.Button(new Rect(Screen.width/16*9,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "No", upgrades)) {
			dialog=0;
		}
	}
	if (dialog==5){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "Are you sure you want to purchase Stage 1 tire upgrade for "+required_money+"$?", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		if (GUI.Button(new Rect(Screen.width/16*5,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "Yes", upgrades)) {
			dialog=0;
			// Tires are component 2; value 2 equips tire slot 1.
			installed_upgrades[cur_car-1,2]=2;
			tire_upgrades[cur_car-1,1]=true;
			money-=required_money;
			update_upgrades();
			save_set();
		}
		if (GUI.Button(new Rect(Screen.width/16*9,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "No", upgrades)) {
			dialog=0;
		}
	}
	if (dialog==6){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "Are you sure you want to purchase Stage 2 tire upgrade for "+required_money+"$?", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		if (GUI.Button(new Rect(Screen.width/16*5,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "Yes", upgrades)) {
			dialog=0;
			installed_upgrades[cur_car-1,2]=3;
			tire_upgrades[cur_car-1,2]=true;
			money-=required_money;
			update_upgrades();
			save_set();
		}
		if (GUI.Button(new Rect(Screen.width/16*9,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "No", upgrades)) {
			dialog=0;
		}
	}
	if (dialog==7){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		// Shortfall message shared by all six upgrade purchases; it shows the price that was not
		// met.
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "You need at least "+required_money+"$ to purchase this upgrade", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		// The single OK button is centred. At 1280 wide it starts at 560 and ends at 720, so its
		// middle is 640.
		if (GUI.Button(new Rect(Screen.width/16*7,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "OK", upgrades)) {
			dialog=0;
		}
	}
	// The loading box has no button, so dialog stays 8 and every guarded handler stays blocked
	// until the game scene replaces this one.
	if (dialog==8){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/20;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		// The label is vertically centred: it starts at H/2 - H/14 and is H/7 tall, about 309..411
		// at 720 high.
		GUI.Label (new Rect(Screen.width/4,Screen.height/2-(Screen.height/14f),Screen.width/2,Screen.height/7), "Loading...", tt);
	}
	if (dialog==9){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "Are you sure you want to unlock this vehicle for "+required_money+"$?", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		// Hides the lock overlay and brings back the main menu before recording the vehicle as
		// unlocked, taking the money and saving.
		if (GUI.Button(new Rect(Screen.width/16*5,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "Yes", upgrades)) {
			dialog=0;
			set_local_y(car_lock,10000);
			set_local_y(menu_main,0);
			locked_cars[cur_car-1]=1;
			money-=required_money;
			update_upgrades();
			save_set();
		}
		if (GUI.Button(new Rect(Screen.width/16*9,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "No", upgrades)) {
			dialog=0;
		}
	}
	if (dialog==10){
		GUI.Box (new Rect (Screen.width/4,Screen.height/8*3,Screen.width/2,Screen.height/4), new GUIContent(string.Empty));
		GUIStyle tt = GUI.skin.GetStyle("Label");
		tt.fontSize = Screen.height/24;
		tt.normal.textColor = Color.white;
		tt.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect(Screen.width/4,Screen.height/8*3+5,Screen.width/2,Screen.height/8), "You need at least "+required_money+"$ to unlock this vehicle", tt);
		GUIStyle upgrades = GUI.skin.GetStyle("Button");
		upgrades.fontSize = Screen.height/32;
		if (GUI.Button(new Rect(Screen.width/16*7,Screen.height/8*5-(Screen.height/14),Screen.width/8,Screen.height/16), "OK", upgrades)) {
			dialog=0;
		}
	}
	
	// Counts down once per OnGUI call rather than once per frame, so the delay of 3 can run out
	// within very few frames. The check for 0 is in FixedUpdate.
	if (load_level_delay>0) load_level_delay--;	
}

	/// <summary>
	/// Rewrites the whole settings file under persistentDataPath on every call, one item per line:
	/// music flag, sound flag, money, seven achievement digits, twenty level digits, five lock
	/// digits, Global.tutorial, three lines of 0, then one nine-digit line per vehicle.
	/// </summary>
	public static void save_set(){	
		StreamWriter sw = new StreamWriter(Application.persistentDataPath+"/settings.set");
		if (music_state) sw.WriteLine("1"); else sw.WriteLine("0");
		if (sound_state) sw.WriteLine("1"); else sw.WriteLine("0");
		sw.WriteLine(money);
		// Each entry is collapsed to 0 or 1, whatever number the array holds.
		for (int i=0;i<7;i++)
		if (achiev[i]==0) sw.Write("0");
		else sw.Write("1");
		sw.WriteLine("");
		for (int i=0;i<20;i++)
		if (completed_levels[i]==0) sw.Write("0");
		else sw.Write("1");
		sw.WriteLine("");
		for (int i=0;i<5;i++)
		if (locked_cars[i]==0) sw.Write("0");
		else sw.Write("1");
		sw.WriteLine("");
		sw.WriteLine(Global.tutorial);
		for (int i=0;i<3;i++) sw.WriteLine("0");
		
		string canvas = "asdas";
		// Each vehicle line has three digits each for power, lift and tires. A 2 marks the
		// installed slot, otherwise 1 means owned and 0 not owned. Example: power slots owned
		// true, true, false with installed value 2 give "120". An installed value of 0 never
		// equals j+1, so no 2 is written for that component.
		for (int i=0;i<5;i++){
			canvas="";
			for (int j=0;j<3;j++)
			if (j==installed_upgrades[i,0]-1) canvas+="2";
			else
			if (power_upgrades[i,j]) canvas+="1";
			else canvas+="0";
			
			for (int j=0;j<3;j++)
			if (j==installed_upgrades[i,1]-1) canvas+="2";
			else
			if (lift_upgrades[i,j]) canvas+="1";
			else canvas+="0";
			
			for (int j=0;j<3;j++)
			if (j==installed_upgrades[i,2]-1) canvas+="2";
			else
			if (tire_upgrades[i,j]) canvas+="1";
			else canvas+="0";
			
			sw.WriteLine(canvas);
		}
		// Flush then Close pushes the buffered text to disk and releases the file.
		sw.Flush();
		sw.Close();	
		
	}

	/// <summary>
	/// Resets dialog, selection and both audio flags before load_settings, so these defaults stand
	/// for anything it leaves unchanged. It then draws the markers and shows vehicle 1.
	/// </summary>
	public virtual void Start () {
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
		AdBuddizBinding.CacheAds();
		
		dialog=0;
		cur_car=1;
		sound_state=true;
		music_state=true;
		load_settings();
		
		// Must come after loading, because it reads the ownership arrays for the current vehicle
		// and sets car1's suspension.
		update_upgrades();
		
		if (sound_state) sound.mainTexture = sound_on;	else sound.mainTexture = sound_off;
		
		// Moving car1 to z 0.5, making its rigidbody non-kinematic and enabling Vehicle_Show is
		// the same show step that prev_car and next_car use.
		set_local_z(car1,0.5f);
		(car1.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
		(car1.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
	}
	
	//ui
	
	public virtual void unlock_car () {
		// The price is upgrade_price[cur_car], e.g. 5000 for vehicle 2. Enough money opens
		// confirmation 9; otherwise message 10 opens.
		if (dialog==0){
			required_money = upgrade_price[cur_car];
			if (money>=required_money) dialog=9; else dialog=10;
		}
	}
	
	/// <summary>
	/// Steps back one vehicle, wrapping 1 to 5. Each branch hides the outgoing vehicle (z 10000,
	/// kinematic rigidbody, Vehicle_Show off) and shows the incoming one at z 0.5. It then swaps
	/// the lock overlay and main menu according to the new vehicle's locked_cars entry.
	/// </summary>
	public virtual void prev_car(){
		if (dialog==0){
		if (cur_car==1)
			{
				cur_car=5;
				set_local_z(car1,10000);
				(car1.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car1.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car5,0.5f);
				(car5.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car5.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				// 0 means locked: the lock overlay comes in and the main menu goes out, so drive
				// and upgrade cannot be reached for this vehicle.
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==2)
			{
				cur_car=1;
				set_local_z(car2,10000);
				(car2.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car2.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car1,0.5f);
				(car1.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car1.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==3)
			{
				cur_car=2;
				set_local_z(car3,10000);
				(car3.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car3.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car2,0.5f);
				(car2.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car2.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==4)
			{
				cur_car=3;
				set_local_z(car4,10000);
				(car4.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car4.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car3,0.5f);
				(car3.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car3.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==5)
			{
				cur_car=4;
				set_local_z(car5,10000);
				(car5.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car5.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car4,0.5f);
				(car4.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car4.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
			// Refreshes markers and suspension for the newly shown vehicle only; the other
			// vehicles keep the suspension they were last given.
			update_upgrades();
		}
		}
	
	/// <summary>
	/// Mirror of prev_car: steps forward and wraps 5 to 1.
	/// </summary>
	public virtual void next_car(){
		if (dialog==0){
		if (cur_car==1)
			{
				cur_car=2;
				set_local_z(car1,10000);
				(car1.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car1.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car2,0.5f);
				(car2.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car2.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==2)
			{
				cur_car=3;
				set_local_z(car2,10000);
				(car2.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car2.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car3,0.5f);
				(car3.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car3.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==3)
			{
				cur_car=4;
				set_local_z(car3,10000);
				(car3.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car3.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car4,0.5f);
				(car4.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car4.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==4)
			{
				cur_car=5;
				set_local_z(car4,10000);
				(car4.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car4.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car5,0.5f);
				(car5.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car5.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		else if (cur_car==5)
			{
				cur_car=1;
				set_local_z(car5,10000);
				(car5.GetComponent("Rigidbody") as Rigidbody).isKinematic=true;
				(car5.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=false;	
				set_local_z(car1,0.5f);
				(car1.GetComponent("Rigidbody") as Rigidbody).isKinematic=false;
				(car1.GetComponent("Vehicle_Show") as Vehicle_Show).enabled=true;	
				if (locked_cars[cur_car-1]==0){
					set_local_y(car_lock,0);
					set_local_y(menu_main,10000);
				}else{
					set_local_y(car_lock,10000);
					set_local_y(menu_main,0);
				}
			}
		update_upgrades();
		}
	}
	
	/// <summary>
	/// Opens the loading box and starts the countdown; the scene itself is loaded in FixedUpdate.
	/// </summary>
	public virtual void drive(){
		if (dialog==0){
			dialog=8;
			load_level_delay=3;
		}
	}
	
	/// <summary>
	/// Swaps the main menu for the upgrade panel by moving both along y.
	/// </summary>
	public virtual void upgrade(){
		if (dialog==0){
			set_local_y(menu_main,10000);
			set_local_y(upgrade_main,0);
		}
	}
	
	public virtual void upgrade_back(){
		if (dialog==0){
			set_local_y(upgrade_main,10000);
			set_local_y(menu_main,0);
		}
	}
	
	//------------power
	public virtual void upgrad_power(){
		if (dialog==0){
			set_local_y(upgrade_main,10000);
			set_local_y(upgrade_engine,0);
		}
	}
	
	/// <summary>
	/// Brings back the upgrade panel; menu_main stays hidden.
	/// </summary>
	public virtual void power_back(){
		if (dialog==0){
			set_local_y(upgrade_main,0);
			set_local_y(upgrade_engine,10000);
		}
	}
	
	/// <summary>
	/// Slot 0 can only be equipped. If it is not owned, the press does nothing.
	/// </summary>
	public virtual void power_1(){
		if (dialog==0)
		if (power_upgrades[cur_car-1,0]){
			installed_upgrades[cur_car-1,0]=1;
			update_upgrades();
			save_set();
		}
	}
	
	/// <summary>
	/// An owned slot 1 is equipped and saved. Otherwise the price upgrade_price[cur_car-1] is
	/// chosen, e.g. 200 for vehicle 1, and dialog 1 or the shortfall dialog 7 opens.
	/// </summary>
	public virtual void power_2(){
		if (dialog==0)
		if (power_upgrades[cur_car-1,1]){
			installed_upgrades[cur_car-1,0]=2;
			update_upgrades();
			save_set();
		}else{
			required_money = upgrade_price[cur_car-1];
			if (money>=required_money) dialog=1; else dialog=7;
		}
	}
	
	/// <summary>
	/// Same as power_2 for slot 2, at upgrade_price[cur_car], e.g. 1000 for vehicle 1, using dialog
	/// 2.
	/// </summary>
	public virtual void power_3(){
		if (dialog==0)
		if (power_upgrades[cur_car-1,2]){
			installed_upgrades[cur_car-1,0]=3;
			update_upgrades();
			save_set();
		}else{
			required_money = upgrade_price[cur_car];
			if (money>=required_money) dialog=2; else dialog=7;
		}
	}
	//------------lift
	public virtual void upgrad_lift(){
		if (dialog==0){
			set_local_y(upgrade_main,10000);
			set_local_y(upgrade_lift,0);
		}
	}
	
	public virtual void lift_back(){
		if (dialog==0){
			set_local_y(upgrade_main,0);
			set_local_y(upgrade_lift,10000);
		}
	}
	
	/// <summary>
	/// Same pattern as power_1 on component 1. The installed lift slot also sets the suspension
	/// distance in update_upgrades.
	/// </summary>
	public virtual void lift_1(){
		if (dialog==0)
		if (lift_upgrades[cur_car-1,0]){
			installed_upgrades[cur_car-1,1]=1;
			update_upgrades();
			save_set();
		}
	}
	
	/// <summary>
	/// Buying lift slot 1 goes through dialog 3, at the same price as power slot 1.
	/// </summary>
	public virtual void lift_2(){
		if (dialog==0)
		if (lift_upgrades[cur_car-1,1]){
			installed_upgrades[cur_car-1,1]=2;
			update_upgrades();
			save_set();
		}else{
			required_money = upgrade_price[cur_car-1];
			if (money>=required_money) dialog=3; else dialog=7;
		
		}
	}
	
	/// <summary>
	/// Buying lift slot 2 goes through dialog 4.
	/// </summary>
	public virtual void lift_3(){
		if (dialog==0)
		if (lift_upgrades[cur_car-1,2]){
			installed_upgrades[cur_car-1,1]=3;
			update_upgrades();
			save_set();
		}else{
			required_money = upgrade_price[cur_car];
			if (money>=required_money) dialog=4; else dialog=7;
		}
	}
	//-----------tires
	public virtual void upgrad_tires(){
		if (dialog==0){
			set_local_y(upgrade_main,10000);
			set_local_y(upgrade_tires,0);
		}
	}
	
	public virtual void tires_back(){
		if (dialog==0){
			set_local_y(upgrade_main,0);
			set_local_y(upgrade_tires,10000);
		}
	}
	
	/// <summary>
	/// Same pattern on component 2; purchases go through dialogs 5 and 6.
	/// </summary>
	public virtual void tires_1(){
		if (dialog==0)
		if (tire_upgrades[cur_car-1,0]){
			installed_upgrades[cur_car-1,2]=1;
			update_upgrades();
			save_set();
		}
	}
	
	public virtual void tires_2(){
		if (dialog==0)
		if (tire_upgrades[cur_car-1,1]){
			installed_upgrades[cur_car-1,2]=2;
			update_upgrades();
			save_set();
		}else{
			required_money = upgrade_price[cur_car-1];
			if (money>=required_money) dialog=5; else dialog=7;
			
		}
	}
	
	public virtual void tires_3(){
		if (dialog==0)
		if (tire_upgrades[cur_car-1,2]){
			installed_upgrades[cur_car-1,2]=3;
			update_upgrades();
			save_set();
		}else{
			required_money = upgrade_price[cur_car];
			if (money>=required_money) dialog=6; else dialog=7;
			
		}
	}
	
	//settings
	
	public virtual void settings(){
		// Toggles the sound flag and its icon, then saves. settings_sound below toggles the same
		// flag without saving.
		if (dialog==0){
		if (sound_state) { sound_state=false; sound.mainTexture = sound_off;	} else	{ sound_state=true; sound.mainTexture = sound_on;	}
		save_set();
		}
	}
	/// <summary>
	/// Only writes a request code into Global.google for other code to act on.
	/// </summary>
	public virtual void leaderboards(){
		if (dialog==0)
		Global.google=-1;
	}
	
	public virtual void achievements(){
		if (dialog==0)
		Global.google=-2;
	}
	
	public virtual void settings_back(){
		// Has no dialog guard, so it also runs while a dialog is open.
		set_local_y(menu_main,0);
		set_local_y(menu_settings,10000);
	}
	
	public virtual void settings_music(){
		// Not saved here; the change is written at the next save_set call.
		if (music_state) { music_state=false; music.mainTexture = music_off;	} else	{ music_state=true; music.mainTexture = music_on;	}
	}
	
	public virtual void settings_sound(){
		if (sound_state) { sound_state=false; sound.mainTexture = sound_off;	} else	{ sound_state=true; sound.mainTexture = sound_on;	}
	}
	
	/// <summary>
	/// Redraws the upgrade markers for the current vehicle and applies its installed lift slot to
	/// its wheels as suspension distance.
	/// </summary>
	public virtual void update_upgrades(){
	
	for (int i=0;i<3;i++){
	
		if (power_upgrades[cur_car-1,i]) engine_yellow[i].enabled=true; else engine_yellow[i].enabled=false;
		// Green shows only where the installed value equals slot+1, so each component has at most
		// one green marker, and none when the value is 0.
		if (installed_upgrades[cur_car-1,0]==i+1) engine_green[i].enabled=true; else engine_green[i].enabled=false;
		
		
	}
	for (int i=0;i<3;i++){
	
		if (lift_upgrades[cur_car-1,i]) lift_yellow[i].enabled=true; else lift_yellow[i].enabled=false;
		if (installed_upgrades[cur_car-1,1]==i+1) lift_green[i].enabled=true; else lift_green[i].enabled=false;
		
	}
	for (int i=0;i<3;i++){
	
		if (tire_upgrades[cur_car-1,i]) tire_yellow[i].enabled=true; else tire_yellow[i].enabled=false;
		if (installed_upgrades[cur_car-1,2]==i+1) tire_green[i].enabled=true; else tire_green[i].enabled=false;
		
	}
	// Stays 0 when no lift slot is installed, which gives zero suspension distance. Each vehicle
	// has its own three heights, e.g. vehicle 4 with lift value 3 gets 1.05.
	float wheels_height=0;
	 if (cur_car==1){
		if (installed_upgrades[cur_car-1,1]==1) wheels_height=0.5f;
		if (installed_upgrades[cur_car-1,1]==2) wheels_height=0.6f;
		if (installed_upgrades[cur_car-1,1]==3) wheels_height=0.7f;
		car1.GetComponent<Vehicle_Show>().wheel_rl.suspension_distance = wheels_height;
		car1.GetComponent<Vehicle_Show>().wheel_rr.suspension_distance = wheels_height;
		car1.GetComponent<Vehicle_Show>().wheel_fl.suspension_distance = wheels_height;
		car1.GetComponent<Vehicle_Show>().wheel_fr.suspension_distance = wheels_height;
	}
	if (cur_car==2){
		if (installed_upgrades[cur_car-1,1]==1) wheels_height=0.55f;
		if (installed_upgrades[cur_car-1,1]==2) wheels_height=0.7f;
		if (installed_upgrades[cur_car-1,1]==3) wheels_height=0.85f;
		car2.GetComponent<Vehicle_Show>().wheel_rl.suspension_distance = wheels_height;
		car2.GetComponent<Vehicle_Show>().wheel_rr.suspension_distance = wheels_height;
		car2.GetComponent<Vehicle_Show>().wheel_fl.suspension_distance = wheels_height;
		car2.GetComponent<Vehicle_Show>().wheel_fr.suspension_distance = wheels_height;
	}
	if (cur_car==3){
		if (installed_upgrades[cur_car-1,1]==1) wheels_height=0.45f;
		if (installed_upgrades[cur_car-1,1]==2) wheels_height=0.55f;
		if (installed_upgrades[cur_car-1,1]==3) wheels_height=0.7f;
		car3.GetComponent<Vehicle_Show>().wheel_rl.suspension_distance = wheels_height;
		car3.GetComponent<Vehicle_Show>().wheel_rr.suspension_distance = wheels_height;
		car3.GetComponent<Vehicle_Show>().wheel_fl.suspension_distance = wheels_height;
		car3.GetComponent<Vehicle_Show>().wheel_fr.suspension_distance = wheels_height;
	}
	if (cur_car==4){
		if (installed_upgrades[cur_car-1,1]==1) wheels_height=0.65f;
		if (installed_upgrades[cur_car-1,1]==2) wheels_height=0.85f;
		if (installed_upgrades[cur_car-1,1]==3) wheels_height=1.05f;
		car4.GetComponent<Vehicle_Show>().wheel_rl.suspension_distance = wheels_height;
		car4.GetComponent<Vehicle_Show>().wheel_rr.suspension_distance = wheels_height;
		car4.GetComponent<Vehicle_Show>().wheel_fl.suspension_distance = wheels_height;
		car4.GetComponent<Vehicle_Show>().wheel_fr.suspension_distance = wheels_height;
	}
	// Vehicle 5 has a second rear pair of wheels, so six suspensions are set.
	if (cur_car==5){
		if (installed_upgrades[cur_car-1,1]==1) wheels_height=0.7f;
		if (installed_upgrades[cur_car-1,1]==2) wheels_height=0.9f;
		if (installed_upgrades[cur_car-1,1]==3) wheels_height=1.1f;
		car5.GetComponent<Vehicle_Show>().wheel_rl.suspension_distance = wheels_height;
		car5.GetComponent<Vehicle_Show>().wheel_rr.suspension_distance = wheels_height;
		car5.GetComponent<Vehicle_Show>().wheel_rl2.suspension_distance = wheels_height;
		car5.GetComponent<Vehicle_Show>().wheel_rr2.suspension_distance = wheels_height;
		car5.GetComponent<Vehicle_Show>().wheel_fl.suspension_distance = wheels_height;
		car5.GetComponent<Vehicle_Show>().wheel_fr.suspension_distance = wheels_height;
	}
	}
	/// <summary>
	/// Runs every physics step: keeps the money label current, follows device tilt for screen
	/// orientation, starts the pending scene load and awards the upgrade achievements.
	/// </summary>
	public virtual void FixedUpdate () {
		
	ui_money.text = "$" + money;
		
	// A tilt past +0.6 or -0.6 on y picks the landscape side and sets Vehicle_Control.rotat to
	// match. Between those limits the last orientation stays, so small wobbles do not flip the
	// screen.
	if (Input.acceleration.y>0.6f){
	Vehicle_Control.rotat=-1;
	Screen.orientation = ScreenOrientation.LandscapeRight;
	}
	if (Input.acceleration.y<-0.6f){
	Vehicle_Control.rotat=1;
	Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
	// Setting -1 before the load means the load is requested only once.
	if (load_level_delay==0){
	load_level_delay=-1;
	Application.LoadLevel("game");
	}
	
	// Counts vehicles that own slot 2 in all three components.
	int maxupgrades=0;
	for (int i=0;i<5;i++)
	if (power_upgrades[i,2]&&lift_upgrades[i,2]&&tire_upgrades[i,2]) maxupgrades++;
	// The else means at most one award is handled per step. Example: if all five vehicles are
	// already maxed, this step sets achiev[5] and a later step sets achiev[6]. Each flag is saved
	// only when it flips, so the file is not rewritten every step.
	if ((achiev[5]==0)&&(maxupgrades>=1)){
		achiev[5]=1;
		save_set();
		Global.google=-15;
	}else
	if ((achiev[6]==0)&&(maxupgrades>=5)){
		achiev[6]=1;
		save_set();
		Global.google=-16;
	}
	}
	
	/// <summary>
	/// localPosition returns a Vector3 struct by value, so a copy is changed and assigned back;
	/// assigning t.localPosition.y directly would not compile.
	/// </summary>
	static void set_local_y(Transform t, float y){
		Vector3 pos = t.localPosition;
		pos.y = y;
		t.localPosition = pos;
	}
	
	/// <summary>
	/// Same as set_local_y but for z. Vehicles sit at 0.5 when shown and 10000 when hidden.
	/// </summary>
	static void set_local_z(Transform t, float z){
		Vector3 pos = t.localPosition;
		pos.z = z;
		t.localPosition = pos;
	}
}
