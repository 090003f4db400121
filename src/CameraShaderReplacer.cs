/*
 * On wake, sets this camera's replacement shader keyed by RenderType: tegra3shader when the GPU
 * name contains "Tegra", otherwise shader. An unassigned shader leaves rendering unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraShaderReplacer : MonoBehaviour
{
	public Shader shader = null;
	public Shader tegra3shader = null;
	
	void Awake()
	{
		if (SystemInfo.graphicsDeviceName.Contains("Tegra"))
		{
			DDebug.Log("TEGRA detected");
			if (tegra3shader != null)
			{
				DDebug.Log("REPLACING TEGRA");
				camera.SetReplacementShader(tegra3shader, "RenderType");
			}
		}
		else
		{
			DDebug.Log("NORMAL detected");
			if (shader != null)
			{
				DDebug.Log("REPLACING NORMAL");
				camera.SetReplacementShader(shader, "RenderType");
			}
		}
	}
}
