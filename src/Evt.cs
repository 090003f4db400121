using System.Collections.Generic;

/// <summary>
/// Static listener table per delegate type DT, shared by every Evt class that uses the same DT.
/// </summary>
public class EvtBase<DT>
{
	// temp data structure used when registering and unregistering during event
	class EventPair {
		public string eventName;
		public DT listener;
	}
	
	static readonly Dictionary<string, List<DT>> listeners = new Dictionary<string, List<DT>>();
	
	// structures to pospone event registering during event
	static readonly List<EventPair> toRegister = new List<EventPair>();
	static readonly List<EventPair> toUnregister = new List<EventPair>();
	
	/// <summary>
	/// This is a counter rather than a flag, so nested dispatches defer changes until the outermost
	/// one finishes.
	/// </summary>
	static int _duringEnumerate = 0;
	static int duringEnumerate
	{
		get {
			return _duringEnumerate;
		}
		set {
			_duringEnumerate = value;
			
			// process postponed events
			if(_duringEnumerate == 0)
			{
				// Deferred unregisters run before deferred registers. A listener removed and
				// re-added during one dispatch therefore ends up registered.
				foreach(EventPair pair in toUnregister)
					Unregister(pair.eventName, pair.listener);
				toUnregister.Clear();
				
				foreach(EventPair pair in toRegister)
					Register(pair.eventName, pair.listener);
				toRegister.Clear();
			}
		}
		
	}
	
	public static void Register(string eventName, DT listener)
	{
		if(duringEnumerate > 0) // postpone registering till message is dispatched
		{
			EventPair pair = new EventPair();
			pair.eventName = eventName;
			pair.listener = listener;
			toRegister.Add(pair);
			return;
		}

		List<DT> listenerList;
		if (!listeners.TryGetValue(eventName, out listenerList))
		{
			listenerList = new List<DT>();
			listeners.Add(eventName, listenerList);
		}
		// Duplicates are allowed. A listener registered twice is called twice, and Remove drops
		// only one copy.
		listenerList.Add(listener);
	}
	
	public static void Unregister(string eventName, DT listener)
	{
		if(duringEnumerate > 0) // postpone unregistering till message is dispatched
		{
			EventPair pair = new EventPair();
			pair.eventName = eventName;
			pair.listener = listener;
			int pending = toRegister.FindLastIndex(p => p.eventName == eventName && EqualityComparer<DT>.Default.Equals(p.listener, listener));
			if(pending >= 0)
			{
				toRegister.RemoveAt(pending);
				return;
			}
			toUnregister.Add(pair);
			return;
		}

		List<DT> listenerList;
		if (listeners.TryGetValue(eventName, out listenerList)) 
		{
			listenerList.Remove(listener);
		}
	}
	
	/// <summary>
	/// Iterating from the last listener backwards calls the newest first. The counter drops when
	/// enumeration completes or the enumerator is disposed, including when the foreach is left
	/// early via an exception.
	/// </summary>
	protected static IEnumerable<DT> Enumerate(string eventName) 
	{
		duringEnumerate += 1;
		try
		{
		List<DT> listenerList;
		if (listeners.TryGetValue(eventName, out listenerList)) 
		{
			// the loop runs backwards; registering and unregistering during the event are postponed
			for (int i = listenerList.Count - 1; i >= 0; --i) 
				yield return listenerList[i];
		}
		}
		finally
		{
		duringEnumerate -= 1;
		}
	}
}

public class Evt : EvtBase<EvtDelegate> {
	public static void Dispatch(string eventName)
	{
		foreach (var listener in Enumerate(eventName))
		{
			listener();
		}
	}
}
public class Evt<T1> : EvtBase<EvtDelegate<T1>> { 
	public static void Dispatch(string eventName, T1 arg)
	{
		foreach (var listener in Enumerate(eventName)) 
		{
			listener(arg);
		}
	}
}
public class Evt<T1,T2> : EvtBase<EvtDelegate<T1,T2>> {
	public static void Dispatch(string eventName, T1 arg1, T2 arg2)
	{
		foreach (var listener in Enumerate(eventName))
		{
			listener(arg1, arg2);
		}
	}
}
public class Evt<T1,T2,T3> : EvtBase<EvtDelegate<T1,T2,T3>> {
	public static void Dispatch(string eventName, T1 arg1, T2 arg2, T3 arg3)
	{
		foreach (var listener in Enumerate(eventName))
		{
			listener(arg1, arg2, arg3);
		}
	}
}
public class Evt<T1,T2,T3,T4> : EvtBase<EvtDelegate<T1,T2,T3,T4>> {
	public static void Dispatch(string eventName, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
	{
		foreach (var listener in Enumerate(eventName))
		{
			listener(arg1, arg2, arg3, arg4);
		}
	}
}
public class Evt<T1,T2,T3,T4,T5> : EvtBase<EvtDelegate<T1,T2,T3,T4,T5>> {
	public static void Dispatch(string eventName, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
	{
		foreach (var listener in Enumerate(eventName))
		{
			listener(arg1, arg2, arg3, arg4, arg5);
		}
	}
}
