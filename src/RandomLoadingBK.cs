/*
 * Shows one loading background from bkList and hides the rest. The index is either random or the
 * one Global.Instance remembers from an earlier load, and the chosen index is written back for
 * later loads. The object named "process_panel" is shown only in random mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomLoadingBK : MonoBehaviour
{
    public bool needRandom = false;
    public List<GameObject> bkList = new List<GameObject>();

	void Start ()
    {
        if (bkList.Count > 0)
        {
            int randomIndex = Global.Instance.LoadingBkIndex;

            if (needRandom)
            {
                randomIndex = Random.Range(0, bkList.Count);
            }

            // A remembered index that is out of range falls back to 0.
            if (randomIndex >= bkList.Count)
            {
                randomIndex = 0;
            }

            //保存随机的bk索引
            Global.Instance.LoadingBkIndex = randomIndex;

            int i = 0;
            foreach (GameObject bkInstance in this.bkList)
            {
                if (bkInstance)
                {
                    bkInstance.SetActive(randomIndex == i);

                    if (randomIndex == i)
                    {
                        GameObject barRef = GameObject.Find("process_panel");
                        if (barRef != null)
                        {
                            barRef.SetActive(needRandom);
                        }
                    }
                }

                ++i;
            }

        }
	}

	void Update () {

	}
}
