/*
 * Debug readout that rewrites the coin counts from ScoreManager.Instance every frame. The scrap
 * count is derived as total minus enemy and hostage coins. For example, 20 total, 8 from enemies
 * and 5 from hostages shows "S:7  E:8  H:5".
 */
using UnityEngine;
public class CoinsCollectedDebugListener : MonoBehaviour
{
    private UIText text;
    void Start()
    {
        text = GetComponent<UIText>();
    }

    void Update()
    {
        if ( text && ScoreManager.Instance )
        {
			int hostages = ScoreManager.Instance.CoinsCollectedHostages;
			int enemies = ScoreManager.Instance.CoinsCollectedEnemies;
			int all = ScoreManager.Instance.CoinsCollected;

			int scraps = all - enemies - hostages;

			text.text = "S:" + scraps + "  E:" + enemies + "  H:" + hostages;
        }
    }
}
