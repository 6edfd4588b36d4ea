// Stand-in for NGUI's EventDelegate (NGUI UI library, not available here): a callback kept in the
// lists that widgets and tweens fire (onFinished, onChange, onClick).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute() { if (callback != null) callback(); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate ed in list)
			if (ed.callback == callback) return ed;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(ed => ed.callback == callback) > 0;
	}

	// Runs on a copy, so a callback may add or remove entries of the list it is called from.
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate ed in list.ToArray()) ed.Execute();
	}
}
