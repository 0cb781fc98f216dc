using UnityEngine;
using System.IO;

public partial class MenuManager
{
	// Reads settings.set in the layout save_set writes. With no file, a first start: car 1
	// unlocked, every car's stock parts owned and installed, tutorial 5, no money; that state is saved.
	public static void load_settings(){
		string path = Application.persistentDataPath+"/settings.set";
		System.Array.Clear(achiev,0,achiev.Length);
		System.Array.Clear(completed_levels,0,completed_levels.Length);
		for (int i=0;i<5;i++){
			locked_cars[i]=0;
			for (int j=0;j<3;j++){
				power_upgrades[i,j]=j==0;
				lift_upgrades[i,j]=j==0;
				tire_upgrades[i,j]=j==0;
				installed_upgrades[i,j]=1;
			}
		}
		locked_cars[0]=1;
		Global.tutorial=5;
		money=0;
		if (!File.Exists(path)){
			save_set();
			return;
		}
		string[] lines = File.ReadAllLines(path);
		music_state = lines[0]=="1";
		sound_state = lines[1]=="1";
		money = int.Parse(lines[2]);
		for (int i=0;i<7;i++) achiev[i]=lines[3][i]-'0';
		for (int i=0;i<20;i++) completed_levels[i]=lines[4][i]-'0';
		for (int i=0;i<5;i++) locked_cars[i]=lines[5][i]-'0';
		Global.tutorial = int.Parse(lines[6]);
		for (int i=0;i<5;i++){
			string canvas = lines[10+i];
			for (int j=0;j<3;j++){
				read_stage(canvas[j], ref power_upgrades[i,j], ref installed_upgrades[i,0], j);
				read_stage(canvas[3+j], ref lift_upgrades[i,j], ref installed_upgrades[i,1], j);
				read_stage(canvas[6+j], ref tire_upgrades[i,j], ref installed_upgrades[i,2], j);
			}
		}
	}

	// 2 owned and installed, 1 owned, 0 not owned.
	static void read_stage(char digit, ref bool owned, ref int installed, int stage){
		owned = digit!='0';
		if (digit=='2') installed=stage+1;
	}
}
