/// <summary>
/// Advances a race through checkpoints tagged "check" plus an index, keeping progress in static
/// fields shared by every instance. Entering the matching trigger stores a reset position 3 units
/// above it, bumps the index and looks for the next above-ground checkpoint for the arrow to point
/// at. When none is found during an active race, the payout is computed, added to money and saved,
/// and the level is marked completed.
/// </summary>
[System.Serializable]
public class Checkpoint : UnityEngine.MonoBehaviour
{
  [System.NonSerialized()]
  public static int cur_checkpoint;
  [System.NonSerialized()]
  public static UnityEngine.Transform cur_check;
  public UnityEngine.Transform direction_arrow;
  [System.NonSerialized()]
  public static UnityEngine.Vector3 reset;
  public UnityEngine.AudioSource checkpoint_sound;
  [System.NonSerialized()]
  public static bool show_arrow = true;
  [System.NonSerialized()]
  public static int[] level_money = new int[] { 100, 200, 400, 600, 1000, 1000, 2000, 3000, 4000, 5000, 5000, 7500, 10000, 15000, 20000, 20000, 30000, 50000, 75000, 100000 };
  [System.NonSerialized()]
  public static int[] target_time = new int[] { 120, 210, 120, 180, 180, 240, 120, 270, 150, 180, 165, 220, 220, 120, 180, 105, 85, 190, 270, 345 };
  public virtual void OnTriggerEnter(UnityEngine.Collider hit)
  {
    // Only the checkpoint whose tag matches the current index counts ("check0" first), so
    // checkpoints must be entered in order.
    if (hit.tag.Equals(Boo.Lang.Runtime.RuntimeServices.op_Addition("check", cur_checkpoint))) {
      reset = hit.transform.position;
      reset.y = reset.y + 3;
      cur_checkpoint++;
      show_arrow = false;
      UnityEngine.GameObject[] checkpoints = UnityEngine.GameObject.FindGameObjectsWithTag(Boo.Lang.Runtime.RuntimeServices.op_Addition("check", cur_checkpoint));
      for (int n = 0; n < checkpoints.Length; n++) {
        // Objects at or below y 0 are skipped; if several qualify, the last one found becomes the
        // target.
        if (!(checkpoints[n].transform.position.y <= 0))
          {
            cur_check = checkpoints[n].transform;
            show_arrow = true;
          }
      }
      // The sound is skipped for the first checkpoint, after which the index is 1.
      if (show_arrow && cur_checkpoint != 1 && MenuManager.sound_state) checkpoint_sound.Play();
      if (!show_arrow && Lockers.cur_race > -1)
      {
        Global.race_complete = true;
        Lockers.complete_time = UnityScript.Lang.UnityBuiltins.parseInt(Global.level_time);
        Lockers.complete_target = target_time[Lockers.cur_race];
        Lockers.complete_base_money = level_money[Lockers.cur_race];
        // Integer math: target 120, time 100 and base 100 give 20*100/120 = 16; finishing after
        // the target makes it negative.
        Lockers.complete_time_bonus = (Lockers.complete_target - Lockers.complete_time) * Lockers.complete_base_money / Lockers.complete_target;
        // A time of 400 gives -233, clamped to -100, so the total never drops below the clean
        // bonus.
        if (-Lockers.complete_time_bonus > Lockers.complete_base_money)
        {
          Lockers.complete_time_bonus = -Lockers.complete_base_money;
        }
        // Rescales the stored clean value by the level money: 25 with base 100 gives 50.
        Lockers.complete_clean_bonus = (int)(Lockers.complete_clean_bonus * level_money[Lockers.cur_race] / 50f);
        if (Lockers.complete_clean_bonus < 0)
        {
          Lockers.complete_clean_bonus = 0;
        }
        Lockers.complete_total = Lockers.complete_base_money + Lockers.complete_time_bonus + Lockers.complete_clean_bonus;
        MenuManager.money += Lockers.complete_total;
        MenuManager.save_set();
        Global.time = UnityScript.Lang.UnityBuiltins.parseInt(Global.level_time * 1000);
        Global.google = Global.cur_level;
        MenuManager.completed_levels[Global.cur_level - 1] = 1;
        MenuManager.save_set();
        UnityEngine.Vector3 position = Lockers.cur_race_trans.position;
        position.y = -10000;
        Lockers.cur_race_trans.position = position;
        // -1 marks no active race, so the check at the finish cannot pay out again.
        Lockers.cur_race = -1;
        AdBuddizBinding.ShowAd();
      }
    }
  }
  public virtual void Start()
  {
    reset = new UnityEngine.Vector3(-1270, 40, 1433);
    show_arrow = false;
  }
  public virtual void Update()
  {
    direction_arrow.GetChild(0).GetComponent<UnityEngine.Renderer>().enabled = show_arrow;
    if (cur_check != null)
    {
      direction_arrow.LookAt(cur_check);
    }
    else
    {
      // With no target yet, searches every frame for the current index using the same above-ground
      // filter.
      UnityEngine.GameObject[] checkpoints = UnityEngine.GameObject.FindGameObjectsWithTag(Boo.Lang.Runtime.RuntimeServices.op_Addition("check", cur_checkpoint));
      for (int n = 0; n < checkpoints.Length; n++) {
        if (!(checkpoints[n].transform.position.y <= 0))
          {
            cur_check = checkpoints[n].transform;
          }
      }
    }
  }
  public virtual void Main()
  {
  }
}
