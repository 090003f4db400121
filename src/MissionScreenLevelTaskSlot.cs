using UnityEngine;

/// <summary>
/// One task row of LevelMissionScreen: number, description, progress and a done mark.
/// </summary>
public class MissionScreenLevelTaskSlot : MonoBehaviour
{
	public UIText numberLabel;
	public UIText descriptionLabel;
	public UIText progressLabel;
	public GameObject doneMark;

	public void UpdateSlot(TaskWithAmount task, int index)
	{
		bool isDone = task.IsDone();
		if (numberLabel != null)
		{
			numberLabel.text = (index + 1).ToString();
		}
		if (descriptionLabel != null)
		{
			descriptionLabel.text = task.DecorateDescription(true);
		}
		if (progressLabel != null)
		{
			// A finished task shows amount over amount, as in MissionPreviewController.
			progressLabel.text = (isDone ? task.amount : task.GetAmount()) + " / " + task.amount;
		}
		if (doneMark != null)
		{
			doneMark.SetActive(isDone);
		}
	}
}
