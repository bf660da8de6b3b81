// Stand-in for NGUI's EventDelegate (Tasharen NGUI, not available here): a callback kept in the List<EventDelegate> of buttons and tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;

	Callback mCachedCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { Set(call); }

	public bool isValid { get { return mCachedCallback != null; } }

	public void Set(Callback call) { mCachedCallback = call; }

	public bool Execute()
	{
		if (mCachedCallback == null) return false;
		mCachedCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback callback) return callback.Equals(mCachedCallback);
		if (obj is EventDelegate del) return Equals(mCachedCallback, del.mCachedCallback);
		return false;
	}

	public override int GetHashCode() { return mCachedCallback != null ? mCachedCallback.GetHashCode() : 0; }

	// Runs every delegate of the list; one-shot delegates are removed after they ran.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;

		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];

			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.ToString());
				}

				if (i >= list.Count) break;
				if (list[i] != del) continue;

				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return null;
		}

		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback)) return del;
		}

		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null)
		{
			Debug.LogWarning("Attempting to add a callback to a list that's null");
			return;
		}

		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(ev)) return;
		}

		EventDelegate copy = new EventDelegate(ev.mCachedCallback);
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;

		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
