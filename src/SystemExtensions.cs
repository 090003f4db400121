using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

public static class SystemExtensions 
{
	/// <summary>
	/// Retrieves the property value given its name.
	/// Works with public fields and properties.
	/// </summary>
	public static T GetValue<T>(this object obj, string propertyName)
	{
		// obj must not be null. If the member is missing or its value is not a T, this returns
		// default(T).
		Type type = obj.GetType();
		FieldInfo field = type.GetField(propertyName);
		if (field != null) 
		{
			object value = field.GetValue(obj);
			if (value is T)
				return (T)value;
		}
		
		PropertyInfo property = type.GetProperty(propertyName);
		if (property != null)
		{
			object value = property.GetValue(obj, null);
			if (value is T)
				return (T)value;
		}
		
		return default(T);
	}
	
	/// <summary>
	/// Sets the value of the property given its name.
	/// Works with public fields and properties.
	/// </summary>
	public static void SetValue<T>(this object obj, string propertyName, T value)
	{
		// Fields win over properties with the same name. A missing member is silently ignored.
		Type type = obj.GetType();
		FieldInfo field = type.GetField(propertyName);
		if (field != null)
		{
			field.SetValue(obj, value);
			return;
		}
		
		PropertyInfo property = type.GetProperty(propertyName);
		if (property != null) 
		{
			property.SetValue(obj, value, null);
			return;
		}
	}

	/// <summary>
	/// Invoke the method with the given name.
	/// Works with private instance methods.
	/// </summary>
	public static void Invoke(this object obj, string methodName, params object[] list)
	{
		// Only non-public instance methods are found, so a public method of that name is never
		// invoked.
		MethodInfo method = obj.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);
		if (method != null)
		{
			// Write list into ArrayList and convert to array.
			method.Invoke(obj, new ArrayList(list).ToArray());
		}
	}

	/// <summary>
	/// Converts strings like "canYouHearMe" to "Can you hear me".
	/// Used to displays flags after breaking them in parts.
	/// </summary>
	public static string ToSentenceCase(this string str)
	{
		if (str.Length == 0) 
			return str;

        char[] chars = str.ToCharArray();
        chars[0] = Char.ToUpper(str[0]);
        str = new string(chars);

		// Each lowercase letter followed by an uppercase letter gets a space and the capital is
		// lowered: "canYouHearMe" becomes "Can you hear me".
		return Regex.Replace(str, @"[a-z][A-Z]", m => m.Value[0] + " " + Char.ToLower(m.Value[1]));
	}

	/// <summary>
	/// Converts strings like "canYouHearMe" to "Can You Hear Me" (title case).
	/// </summary>
	public static string ToTitleCase(this string str)
	{
		if (str.Length == 0)
			return str;

		char[] chars = str.ToCharArray();
		chars[0] = Char.ToUpper(str[0]);
		str = new string(chars);		
		// Insert white space before each capital letter.
		return Regex.Replace(str, @"[a-z][A-Z]", m => m.Value[0] + " " + m.Value[1]);
	}

	/// <summary>
	/// Utility method to check if action can be invoked...
	/// This is tied to a timestamp returned by server. Since client might not necessarily be in sync with server
	/// this will return 'false' until the time stamp is synchronized.
	/// </summary>
	public static bool CheckIfCanInvokeNoMoreOftenThan(string key, TimeSpan oftenThan, bool invokeFirstTime = true)
	{
		// Nothing runs until the server time stamp is synced. This check does not save a time
		// stamp.
		if (!UnityHelpers.MonoSingleton<GetTimeStamp>.instance.IsSync)
			return false;
		
		// we are in sync with server
		DateTime now = UnityHelpers.MonoSingleton<GetTimeStamp>.instance.Now;
		DateTime lastInvokeTime = GetTimeStamp.GetTimeStampForKey (key);
		// A default DateTime means the key was never saved.
		if (lastInvokeTime == default(DateTime))
		{
			// this is the first time this is invoked...
			// unless we don't want to invoke it first time...
			if (invokeFirstTime)
			{
				return true;
			}
			return false;
		}
		
		// Elapsed time exactly equal to oftenThan is allowed.
		if (now.Subtract (lastInvokeTime).CompareTo (oftenThan) >= 0)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Non extension part of this method
	/// </summary>
	/// <returns>
	/// <c>true</c>, if no more often than was invoked, <c>false</c> otherwise.
	/// </returns>
	/// <param name='action'>
	/// Action.
	/// </param>
	/// <param name='key'>
	/// Key.
	/// </param>
	/// <param name='oftenThan'>
	/// Often than.
	/// </param>
	public static bool InvokeNoMoreOftenThan (this Action action, string key, TimeSpan oftenThan, bool registerEvent = false, bool invokeFirstTime = true )
	{
		if (action == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("action is null");
			return false;
		}

		// check if we are in Sync with server
		if (!UnityHelpers.MonoSingleton<GetTimeStamp>.instance.IsSync)
		{
			// not in sync with server yet - should we register with an event?
			if (registerEvent)
			{
				// onEvent is declared first so the closure can unregister itself. Because that
				// happens during dispatch, the removal is deferred by Evt.
				EvtDelegate onEvent = null;
				onEvent = delegate {
					// when we receive response with time stamp, lets invoke method again with registerEvent = false;
					InvokeNoMoreOftenThan (action, key, oftenThan, registerEvent: false, invokeFirstTime: invokeFirstTime);
					Evt.Unregister ("timeStampSync", onEvent);
				};
				Evt.Register ("timeStampSync", onEvent);
			}
			return false;
		}
		
		DateTime now = UnityHelpers.MonoSingleton<GetTimeStamp>.instance.Now;
		DateTime lastInvokeTime = GetTimeStamp.GetTimeStampForKey (key);
		if (lastInvokeTime == default(DateTime))
		{
			// this is the first time this is invoked... we need to save timestamp
			// unless we don't want to invoke it first time...
			GetTimeStamp.SaveTimeStampForKey (now, key);
			if (invokeFirstTime)
			{
				action ();
				return true;
			}
			return false;
		}

		if (now.Subtract (lastInvokeTime).CompareTo (oftenThan) >= 0)
		{
			GetTimeStamp.SaveTimeStampForKey (now, key);
			action();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Method that invokes action daily at most once
	/// If this is first invokation it will only save current date and it will not do anything else
	/// unless invokeFirstTime == true (default value). 
	/// Action will be invoked only on days following day of the first invokation as saved under given key
	/// </summary>
	/// <returns>
	/// <c>true</c>, if daily was invoked, <c>false</c> otherwise.
	/// </returns>
	/// <param name='action'>Method to invoke daily</param>
	/// <param name='key'>Key under which Action will save timestamp</param>
	/// <param name='registerEvent'>
	/// Should we register this method to event Evt with "timeStampSync" as key...
	/// If so, this method will wait until TimeStamp is synchronized with server
	/// at which point it will be called again with registerEvent = false;
	/// </param>
	public static bool InvokeDaily(this Action action, string key,  bool registerEvent = false, bool invokeFirstTime = true)
	{
		if (action == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("action is null");
			return false;
		}
		
		// check if were are in Sync with server
		if (!UnityHelpers.MonoSingleton<GetTimeStamp>.instance.IsSync)
		{
			// not in sync with server yet - should we register with an event?
			if (registerEvent)
			{
				EvtDelegate onEvent = null;
				onEvent = delegate {
					// when we receive response with time stamp, lets invoke method again with registerEvent = false;
					InvokeDaily (action, key, registerEvent: false, invokeFirstTime: invokeFirstTime);
					Evt.Unregister ("timeStampSync", onEvent);
				};
				Evt.Register ("timeStampSync", onEvent);
			}
			return false;
		}
		
		DateTime now = UnityHelpers.MonoSingleton<GetTimeStamp>.instance.Now;
		DateTime lastInvokeTime = GetTimeStamp.GetTimeStampForKey (key);
		if (lastInvokeTime == default(DateTime))
		{
			// this is the first time this is invoked... we need to save timestamp
			// unless we don't want to invoke it first time...
			GetTimeStamp.SaveTimeStampForKey (now, key);
			if (invokeFirstTime)
			{
				action ();
				return true;
			}
			return false;
		}
		
		// this is NOT first invokation, check if we are still on the same day...
		if (now.Date != lastInvokeTime.Date)
		{
			GetTimeStamp.SaveTimeStampForKey (now, key);
			action();
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Method that invokes action at most once per time span...
	/// </summary>
	/// <returns>The once in time span.</returns>
	/// <param name="key">
	/// Key in PlayerPrefs which will contain last call time.
	/// </param>
	/// <param name="timeSpan">Time span.</param>
	/// <param name="startingOffset">TimeSpan that defines when interval shifted from beginning of TimeSpan.
	/// For Example if TimeSpan is one day and startingOffset is 14 hours, it means that if action is invoked 3 times
	/// first will happen once, second will happen at second day at 14:00 and third time will happen at third day
	/// at 14:00
	/// </param>
	public static bool InvokeOnceInTimeSpan(this Action action, string key, TimeSpan timeSpan, TimeSpan startingOffset, bool registerEvent = false)
	{
		if (action == null)
		{
			TestFlightUnity.PassCheckpointWithLogError("action is null");
			return false;
		}
		
		// check if we are in Sync with server
		if (!UnityHelpers.MonoSingleton<GetTimeStamp>.instance.IsSync)
		{
			// not in sync with server yet - should we register with an event?
			if (registerEvent)
			{
				EvtDelegate onEvent = null;
				onEvent = delegate {
					// when we receive response with time stamp, lets invoke method again with registerEvent = false;
					InvokeOnceInTimeSpan (action, key, timeSpan, startingOffset, registerEvent: false);
					Evt.Unregister ("timeStampSync", onEvent);
				};
				Evt.Register ("timeStampSync", onEvent);
			}
			return false;
		}
		
		DateTime now = UnityHelpers.MonoSingleton<GetTimeStamp>.instance.Now;
        DateTime lastInvokeTime = GetTimeStamp.GetTimeStampForKey(key);
		bool firstTime = false;
		if (lastInvokeTime == default(DateTime))
		{
			// this is the first time this is invoked, also we need to set lastInvokeTime to 
			// current period of the given if we want to invoke action linearly...
			firstTime = true;
			// The first time, the stored time is aligned to the period start plus the offset, and
			// the action runs immediately regardless of the offset.
			lastInvokeTime = GetTimeStamp.Floor(now, timeSpan).Add (startingOffset);
			GetTimeStamp.SaveTimeStampForKey (lastInvokeTime, key);
		}
		
		if (firstTime || now.Subtract (lastInvokeTime).CompareTo (timeSpan) >= 0)
		{
			// we need to set lastInvokeTime to 
			// current period of the given
			lastInvokeTime = GetTimeStamp.Floor(now, timeSpan).Add (startingOffset);
			GetTimeStamp.SaveTimeStampForKey (lastInvokeTime, key);
			
			action();
			return true;
		}
		
		return false;
	}
}
