/*
 * Logs its hidden text at Start, also in edit mode, when text is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AType : MonoBehaviour
{
	[HideInInspector] public int variable = 0;
	[HideInInspector] public string text = null;

	void Start()
	{
		if (text != null)
			DDebug.Log("AType start working: " + text);
	}
}
