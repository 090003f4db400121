/*
 * While enabled, it hides each listed target and, when isPause is set, locks player controls until
 * it is disabled again; the targets are not shown again on disable.
 */
using System.Collections.Generic;
using UnityEngine;

// 如果需要木有其他UI的时候弹出此界面，则将该脚本放到需要弹出的界面的最上层GameObject上
public class OnlyOneUI : MonoBehaviour {

    public bool isPause = false;
    public List<Transform> DisableTargetList = new List<Transform>();

    void OnEnable()
    {
        if(isPause)
        {
            PlayerManager.instance.LockUserControlls();
        }

        foreach (var target in DisableTargetList)
        {
            target.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if(isPause)
        {
            PlayerManager.instance.UnlockUserControlls();
        }
    }

    public void CloseUISelf()
    {
        gameObject.SetActive(false);
    }
}
