// Stands in for NGUI's UIInput: a text field whose text lives in its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
}
