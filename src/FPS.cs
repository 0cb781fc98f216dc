/// <summary>
/// Shows the average frame rate, sampled each frame as timeScale over deltaTime and averaged over
/// every updateInterval seconds, in this object's GUIText with two decimals; Start disables the
/// component when no GUIText exists.
/// </summary>
[System.Serializable]
public class FPS : UnityEngine.MonoBehaviour
{
  public float updateInterval;
  private float accum;
  private int frames;
  private float timeleft;
  public virtual void Start()
  {
    if (!GetComponent<UnityEngine.GUIText>())
      {
        UnityEngine.MonoBehaviour.print("FramesPerSecond needs a GUIText component!");
        enabled = false;
        return;
      }
    timeleft = updateInterval;
  }
  public virtual void Update()
  {
    timeleft -= UnityEngine.Time.deltaTime;
    accum += (UnityEngine.Time.timeScale / UnityEngine.Time.deltaTime);
    ++frames;
    if (timeleft > 0)
      {
        return ;
      }
    // At 60 fps and timeScale 1, 30 frames sum to 1800, giving 1800/30 = 60.00.
    transform.GetComponent<UnityEngine.GUIText>().text = (Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, (accum / frames).ToString("f2")));
    timeleft = updateInterval;
    accum = 0;
    frames = 0;
  }
  public FPS()
  {
    updateInterval = 0.5F;
  }
  public virtual void Main()
  {
  }
}
