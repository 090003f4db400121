// Stand-in for the SysFont plug-in's text component: holds its text and colour; nothing is drawn.
using UnityEngine;

public class SysFontText : MonoBehaviour
{
	public Color FontColor = Color.white;
}
