/*
 * Each time the object is enabled, picks a random key from texts and shows its localized string in
 * the attached UIText.
 */
using UnityEngine;

[RequireComponent(typeof(UIText))]
public class BossTextRandomizer : MonoBehaviour
{
	public RandomBossTexts texts;

	private void OnEnable()
	{
		if (texts != null && texts.texts.Length > 0)
		{
			string text = texts.texts[Random.Range(0, texts.texts.Length)];
			GetComponent<UIText>().text = Localization.Get(text);
		}
	}
}
