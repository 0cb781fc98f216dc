// Stand-in for the NGUI widgets the game scripts use: a texture widget and a text label. They hold
// the state the scripts set, for the player to show; nothing is drawn.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
	public Color color = Color.white;
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}
