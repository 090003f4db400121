/*
 * One ring of the scope crosshair. It takes its scale from SightRedCrossEX and switches between
 * yellow and red, and between inner and outer sprites, by changing sprite alpha.
 */
using UnityEngine;

// 瞄准镜红圈, 黄圈的大小调整和交替变色
public class UISightCrossItemEX : MonoBehaviour 
{
	// 十字线id定义
	public int ID;

	// 父容器
	public SightRedCrossEX parent;
	
	// 十字线
	public UISprite OutYellow;
	public UISprite OutRed;
	public UISprite InYellow;
	public UISprite InRed;

	// 十字线的运动方向
	public Vector2 moveDir = new Vector2();
	
	#region 生命周期

	void Start ()
	{
		// Starts with the outer sprites showing.
		setSmall(false);
	}

	// Update is called once per frame
	void Update ()
	{
	}
	#endregion
	

	#region 接口

	/// <summary>
	/// 设置十字线大小
	/// </summary>
	public void setRadius(float radius)
	{
		if (parent)
		{
			// radius is the scale factor from getCurRadiusScale (0 to 1), applied to x and y only.
			// Nothing happens when no parent is assigned.
			gameObject.transform.localScale = new Vector3(radius, radius, 1);
		}
	}

	/// <summary>
	/// 设置瞄准状态
	/// </summary>
	/// <param name="isAimed">设置瞄准状态</param>
	public void setAimed(bool isAimed)
	{
		// All four sprites must be assigned, otherwise the call changes nothing. Inner sprites are
		// not touched here.
		if (OutYellow && InYellow && OutRed && InRed)
		{
			if (isAimed) // 红圈显示
			{
				if (OutYellow.gameObject.activeInHierarchy)
				{
					// The opposite outer sprite is hidden only while its object is active in the
					// hierarchy, while the chosen colour is always set visible.
					OutYellow.alpha = 0;
				}
				
				OutRed.alpha = 1;
			}
			else // 黄圈显示
			{
				if (OutRed.gameObject.activeInHierarchy)
				{
					OutRed.alpha = 0;
				}
				
				OutYellow.alpha = 1;
			}
		}
	}

	public void setSmall(bool isSmall)
	{
		if (OutYellow && OutRed && InYellow && InRed)
		{
			if (isSmall)
			{
				// The small form resets the scale to 1 and swaps each active outer sprite for its
				// inner one.
				gameObject.transform.localScale = new Vector3 (1, 1, 1);
				
				if (OutYellow.gameObject.activeInHierarchy)
				{
					OutYellow.alpha = 0;
					InYellow.alpha = 1;
				}
			
				if (OutRed.gameObject.activeInHierarchy)
				{
					OutRed.alpha = 0;
					InRed.alpha = 1;
				}
			}
			else
			{
				// Each colour swaps back only when its inner sprite's object is active.
				if (InYellow.gameObject.activeInHierarchy)
				{
					OutYellow.alpha = 1;
					InYellow.alpha = 0;
				}
			
				if (InRed.gameObject.activeInHierarchy)
				{
					InRed.alpha = 0;
					OutRed.alpha = 1;
				}
			}
		}
	}
	#endregion
}
