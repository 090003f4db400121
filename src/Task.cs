/*
 * Task is the abstract base of every task. It keeps a done or new status in ObscuredPrefs under
 * "status:" plus key, so a task's key must be set before its status is read or written.
 * DecorateDescription localizes the description and fills "{field}" placeholders with this
 * object's public field values through reflection. Subclasses supply OnEnter, OnExit and Remains.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;


using CodeStage.AntiCheat.ObscuredTypes;
using UnityHelpers;

[Serializable]
public abstract class Task : ScriptableObject
{
	/// <summary>
	/// Stored in prefs as its int value, with New as 0 and Done as 1.
	/// </summary>
	public enum ConfirmStatus
	{
		New = 0,
		Done
	}
	[SerializeField]
	public bool persistent = false;
	[SerializeField]
	public string description = string.Empty;
	[SerializeField]
	public string header = "task";
	[SerializeField]
	public GameObject iconPrefab;
	[SerializeField]
	public bool cannotDoInGame = false;


	[NonSerialized]
	public int skipCost = 1;
	[NonSerialized]
	public string key = string.Empty;
	[NonSerialized]
	private string decorated = string.Empty;
	[NonSerialized]
	private string[] properties;
	public string DecorateDescription(bool refresh = false)
	{
		// The cache counts only non-empty text, so an empty localized string is rebuilt on every
		// call.
		if (!refresh  && decorated.Length > 0){
			return decorated;
		}
        
        
		if (properties == null) {
			// GetFields with no flags lists public fields only, so only those can fill a
			// placeholder.
			properties = Array.ConvertAll(GetType().GetFields(), field => field.Name); 
		}

		decorated = Localization.Get(description);

		// Placeholders are found in the raw description but replaced in the localized text, so the
		// localized string must contain them unchanged. For example, "{skipCost}" with skipCost 2
		// becomes "2", while names that match no public field stay as written.
		var matches = Regex.Matches(description, @"\{[^\{\}]+\}");
		foreach (Match m in matches) {
			var toReplace = m.Value;
			if (toReplace == null || toReplace.Length <= 2) {
				continue;
			}
			toReplace = toReplace.Replace("{", string.Empty);
			toReplace = toReplace.Replace("}", string.Empty);
			if (properties.Contains(toReplace)){
				var t = GetType();
				var field = t.GetField(toReplace);
				if (field != null) {
					var value = field.GetValue(this);
					// A null field value leaves its placeholder in the text.
					if (value != null){
						decorated = decorated.Replace(m.Value, string.Empty + value);
					}
				}
			}
		}
		return decorated;
	}


	public override string ToString() {
		return DecorateDescription(true);
	}

	public abstract void OnEnter();
	public abstract void OnExit();

	public abstract int Remains();

	public virtual void SetIsDone() {
		SetAsDone();
		// Marks the status in prefs first, then tells TaskManager that this task is done.
		MonoSingleton<TaskManager>.instance.TaskIsDone(this);
	}

	public ConfirmStatus ProgressStatus() {
		// A key with nothing stored reads as New.
		return (ConfirmStatus)ObscuredPrefs.GetInt("status:" + key, (int)ConfirmStatus.New);
	}

	/// <summary>
	/// Caches only true, so once done is seen, prefs are not read again until Reset clears the
	/// cache.
	/// </summary>
	bool _cachedDone = false;
	public bool IsDone() {
		if (_cachedDone){
			return true;
		}

		if (ProgressStatus() == ConfirmStatus.Done){
			_cachedDone = true;
			return true;
		}

		return false;
	}

	public void SetAsDone() {
		ObscuredPrefs.SetInt("status:" + key, (int)ConfirmStatus.Done);
		ObscuredPrefs.Save();
	}
	public virtual void Reset(int loop = 0) {
		_cachedDone = false;
		ObscuredPrefs.SetInt("status:" + key, (int)ConfirmStatus.New);
		ObscuredPrefs.Save();
	}
}
