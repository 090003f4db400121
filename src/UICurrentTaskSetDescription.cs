/*
 * Shows the current mission's task list, completion bar and score bonus when the object is
 * enabled. At Awake it finds those UI parts on itself or among its parent's children.
 */
using System;
using UnityEngine;
using UnityHelpers;
using ExtensionMethods;

public class UICurrentTaskSetDescription : MonoBehaviour
{
    UILabel label;
    UISlider slider;
    UILabel score;

    void Awake()
    {
        label = GetComponent<UILabel>();
        // Falls back to a child of the parent named label when this object has no UILabel.
        if (label == null)
        {
            var labelObj = transform.parent.gameObject.FindGameObjectWithNameInChilds("label");
            if (labelObj != null)
            {
                label = labelObj.GetComponent<UILabel>();
            }
        }

        GameObject sliderGO = transform.parent.gameObject.FindGameObjectWithNameInChilds("progresBar");
        if (sliderGO != null)
        {
            slider = sliderGO.GetComponent<UISlider>();
        }

        var scoreGO = transform.parent.gameObject.FindGameObjectWithNameInChilds("score");
        if (scoreGO != null)
        {
            score = scoreGO.GetComponent<UILabel>();
        }
    }

    void OnEnable()
    {
        // Fills in the display only when no PlayerManager exists or the location is endless.
        if (!PlayerManager.exists || PlayerManager.instance.locationInfo.endless)
        {
            Mission mission = TaskManager.instance.CurrentMission;
            string text = String.Format("current mission\n");
            int completed = 0;

            foreach (var t in mission.tasks)
            {
                if (!t) continue;
                completed += t.IsDone() ? 1 : 0;
                text += t.ToString();
            }

            if (label != null) label.text = text.ToLower();
            // Null task entries are left out of the count but kept in the divisor, so 2 done of 3
            // tasks gives 0.667.
            if (slider != null) slider.value = (float)completed / (float)mission.tasks.Length;

            if (score != null)
            {
                // The bonus shown is the rounded multiplier minus one: 1.0 shows key0200, 2.0
                // shows key0201, and 3.0 formats 2 into key0202.
                int shownBnus = Mathf.RoundToInt(PersistentDataAccessors.ScoreMultiplier()) - 1;

                switch (shownBnus)
                {
                    case 0: score.text = Localization.Get("key0200"); break;
                    case 1: score.text = Localization.Get("key0201"); break;
                    default: score.text = String.Format(Localization.Get("key0202"), shownBnus.ToString()); break;
                }
            }
        }
    }
}
