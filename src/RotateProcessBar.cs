/*
 * Animates a looping loading indicator. Every interval seconds, move advances currentIndex by one
 * and wraps at the end of lightList, and refreshLights then turns on lightNumber consecutive
 * lights ending at that index and turns off the rest. setPercent separately writes a clamped
 * percentage into textPercent.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateProcessBar : MonoBehaviour
{
    public UILabel textPercent;

    public List<GameObject> lightList = new List<GameObject>();
    public int lightNumber = 1;
    public float interval = 0.3f;

    private int currentIndex = 0;
    private float intervalTimer = 0.0f;

	void Start ()
    {
        currentIndex = lightNumber;
        intervalTimer = 0;
        refreshLights();
        setPercent(0);
	}

    private void refreshLights()
    {
        List<int> showingLightList = new List<int>();
        for (int i = 0; i < lightNumber; ++i)
        {
            // Indices before 0 wrap to the end: with 8 lights, currentIndex 1 and lightNumber 3,
            // the lit indices are 1, 0 and 7. An index at or below -Count is kept as is and
            // matches no light.
            int curIndex = currentIndex - i;
            if (curIndex < 0 && Mathf.Abs(curIndex) < lightList.Count)
            {
                curIndex = lightList.Count + curIndex;
            }
            showingLightList.Add(curIndex);
        }

        int j = 0;
        foreach (GameObject light in this.lightList)
        {
            if (light)
            {
                light.SetActive(false);
                foreach (int indexValue in showingLightList)
                {
                    if (indexValue == j)
                    {
                        light.SetActive(true);
                        break;
                    }
                }
            }

            ++j;
        }
    }

    private void move()
    {
        if (lightList.Count > 0)
        {
            currentIndex++;
            if (currentIndex < 0)
            {
                currentIndex = lightList.Count-1;
            }
            else if (currentIndex >= lightList.Count)
            {
                currentIndex = 0;
            }
        }

        refreshLights();
    }

	void Update ()
    {
        // The frame that moves adds no time and any excess is dropped, so each step takes slightly
        // longer than interval.
        if (intervalTimer < interval)
        {
            intervalTimer += Time.deltaTime;
        }
        else
        {
            move();
            intervalTimer = 0;
        }
	}

    public void setPercent(float value)
    {
        if ((bool)textPercent)
        {
            value = Mathf.Clamp(value, 0.0f, 1.0f);
            // The percentage is truncated, so 0.999 shows 99%.
            textPercent.text = "loading......" + (int)(value * 100) + "%";
        }
    }
}
