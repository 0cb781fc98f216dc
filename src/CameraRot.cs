/// <summary>
/// Each frame faces the target, then orbits it about the world up axis at 30 degrees per second.
/// </summary>
[System.Serializable]
public class CameraRot : UnityEngine.MonoBehaviour
{
  public UnityEngine.Transform selectTargetObject;
  public virtual void Update()
  {
    transform.LookAt(selectTargetObject);
    transform.RotateAround(selectTargetObject.position, UnityEngine.Vector3.up, (30 * UnityEngine.Time.deltaTime));
  }
  public virtual void Main()
  {
  }
}
