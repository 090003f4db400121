/*
 * Shows one pop-up sprite at a time when game events fire, with an optional background. Start
 * registers a separate delegate for each MessageLink under its event name and keeps it in a
 * dictionary, so OnDestroy can unregister that same delegate. Events that fire while nothing is
 * showing add their link to a queue. Update picks the queued link with the highest priority,
 * clears the queue, aborts the previous tweens and starts new ones. The sprite fades and scales in
 * over 0.2 s, holds, then fades out over 0.15 s.
 */
using System;
using System.Collections.Generic;
using UnityHelpers;
using UnityEngine;

public class BadassMessages : MonoBehaviour
{
	[Serializable]
	public class MessageLink
	{
		public string eventName = string.Empty;

		public UISprite sprite;

		public int priority;

		public bool showBackground = true;

		public float showAdditionalTime;
	}

	public UISprite background;

	[SerializeField]
	public MessageLink[] events;

	private bool IsShowing;

	private Dictionary<MessageLink, EvtDelegate> delegates = new Dictionary<MessageLink, EvtDelegate>();

	private List<MessageLink> queue = new List<MessageLink>();

	private List<UnityHelpers.Action> currentActions = new List<UnityHelpers.Action>(2);

	private void Start()
	{
		foreach (MessageLink link in events)
		{
			// Copying into a local gives each delegate its own link, not the loop variable shared
			// across iterations.
			MessageLink _link = link;
			EvtDelegate evtDelegate = delegate
			{
				Queue(_link);
			};
			// A MessageLink that appears twice in events would make Add throw, because the
			// dictionary has one entry per link.
			delegates.Add(link, evtDelegate);
			EvtBase<EvtDelegate>.Register(link.eventName, evtDelegate);
		}
	}

	private void OnDestroy()
	{
		foreach (MessageLink link in events)
		{
			EvtBase<EvtDelegate>.Unregister(link.eventName, delegates[link]);
		}
		delegates = null;
	}

	private void Queue(MessageLink link)
	{
		// An event that arrives while a message is showing is dropped, not saved for later.
		if (!IsShowing)
		{
			queue.Add(link);
		}
	}

	private void Update()
	{
		if (IsShowing)
		{
			return;
		}
		MessageLink messageLink = null;
		if (queue.Count > 0)
		{
			foreach (MessageLink item in queue)
			{
				// The comparison is strict, so when priorities tie, the link queued first wins.
				if (messageLink == null || item.priority > messageLink.priority)
				{
					messageLink = item;
				}
			}
		}
		if (messageLink == null)
		{
			return;
		}
		// Clearing the queue discards the lower-priority messages that were waiting.
		queue.Clear();
		foreach (UnityHelpers.Action currentAction in currentActions)
		{
			currentAction.Abort();
		}
		currentActions.Clear();
		IsShowing = true;
		float d = 0.2f;
		// Hold time is 0.35 s plus the extra time. For example, showAdditionalTime 1 gives a hold
		// of 1.35 s and a total of 0.2 + 1.35 + 0.15 = 1.7 s.
		float duration = 0.35f + messageLink.showAdditionalTime;
		float d2 = 0.15f;
		UISprite sprite = messageLink.sprite;
		Sequence sequence = null;
		if (messageLink.showBackground)
		{
			background.alpha = 0f;
			background.gameObject.SetActive(true);
			Vector3 originalBackgroundScale = background.transform.localScale;
			background.transform.localScale = Vector3.zero;
			FadeUIWidgetTo fadeUIWidgetTo = new FadeUIWidgetTo(1f, d);
			ScaleTo scaleTo = new ScaleTo(originalBackgroundScale, d, true);
			EaseExponentialOut action = new EaseExponentialOut(scaleTo);
			Simultaneity action2 = new Simultaneity(fadeUIWidgetTo, action);
			DelayTime delayTime = new DelayTime(duration);
			FadeUIWidgetTo fadeUIWidgetTo2 = new FadeUIWidgetTo(0f, d2);
			// IsShowing is cleared right after the hold, before the fade-out, so a new message can
			// start during the fade and abort these sequences.
			Call call = new Call(delegate
			{
				IsShowing = false;
			});
			Call call2 = new Call(delegate
			{
				background.gameObject.SetActive(false);
			});
			sequence = new Sequence(action2, delayTime, call, fadeUIWidgetTo2, call2);
			sequence.onAbort = delegate
			{
				background.transform.localScale = originalBackgroundScale;
			};
			sequence.Start(background.gameObject);
		}
		else
		{
			// With no background, a bare delay of 0.2 s plus the hold clears IsShowing at the same
			// moment the background branch would.
			DelayTime delayTime2 = new DelayTime(d + duration);
			Call call3 = new Call(delegate
			{
				IsShowing = false;
			});
			sequence = new Sequence(delayTime2, call3);
			sequence.Start(sprite.gameObject);
		}
		sprite.alpha = 0f;
		sprite.gameObject.SetActive(true);
		// The current scale is taken as the target. An aborted sequence must therefore restore it,
		// or the next message would grow only to a partial scale.
		Vector3 originalSpriteScale = sprite.transform.localScale;
		sprite.transform.localScale = Vector3.zero;
		FadeUIWidgetTo fadeUIWidgetTo3 = new FadeUIWidgetTo(1f, d);
		ScaleTo scaleTo2 = new ScaleTo(originalSpriteScale, d, true);
		EaseExponentialOut action3 = new EaseExponentialOut(scaleTo2);
		Simultaneity action4 = new Simultaneity(fadeUIWidgetTo3, action3);
		DelayTime delayTime3 = new DelayTime(duration);
		FadeUIWidgetTo fadeUIWidgetTo4 = new FadeUIWidgetTo(0f, d2);
		Call call4 = new Call(delegate
		{
			sprite.gameObject.SetActive(false);
		});
		Sequence sequence2 = new Sequence(action4, delayTime3, fadeUIWidgetTo4, call4);
		// Restoring scale and hiding the sprite on abort lets a higher-priority message cut in
		// cleanly.
		sequence2.onAbort = delegate
		{
			sprite.transform.localScale = originalSpriteScale;
			sprite.gameObject.SetActive(false);
		};
		sequence2.Start(sprite.gameObject);
		// Both sequences are stored so the next message can abort them.
		currentActions.Add(sequence);
		currentActions.Add(sequence2);
	}
}
