// Stands in for the studio's event hub (a static messenger): listeners by event name, called on Broadcast.
using System.Collections.Generic;

public delegate void Callback();

public static class Messenger
{
	static readonly Dictionary<string, Callback> s_listeners = new Dictionary<string, Callback>();

	public static void AddListener(string eventType, Callback handler)
	{
		Callback current;
		s_listeners.TryGetValue(eventType, out current);
		s_listeners[eventType] = current + handler;
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		Callback current;
		if (!s_listeners.TryGetValue(eventType, out current)) return;
		current -= handler;
		if (current == null) s_listeners.Remove(eventType);
		else s_listeners[eventType] = current;
	}

	public static void Broadcast(string eventType)
	{
		Callback current;
		if (s_listeners.TryGetValue(eventType, out current)) current();
	}

	// The engine forgets every listener on its reset (tests).
	internal static void Clear()
	{
		s_listeners.Clear();
	}
}
