/*
 * Keeps one multicast delegate per GameEvent in a static dictionary shared by every caller. The
 * typed AddListener and RemoveListener overloads all go through Add and Remove, which combine or
 * strip a handler. Broadcast looks the delegate up and calls it only if it is exactly the Callback
 * type that matches the arguments given. Listeners stay registered until they are removed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Рассылка игровых событий подписчикам
/// </summary>
public static class EventManager
{
	/// <summary>
	/// An entry stays in the dictionary after its last handler is removed; Delegate.Remove then
	/// leaves null there, which Broadcast treats as no listener.
	/// </summary>
	static Dictionary<GameEvent, Delegate> Listeners = new Dictionary<GameEvent, Delegate>();

	static void Add(GameEvent eventType, Delegate handler)
	{
		Delegate current;
		Listeners.TryGetValue(eventType, out current);
		// Combining with a missing (null) entry gives just the handler. Combining two delegates of
		// different types throws ArgumentException, so every listener of one event must use the
		// same Callback signature.
		Listeners[eventType] = Delegate.Combine(current, handler);
	}

	static void Remove(GameEvent eventType, Delegate handler)
	{
		Delegate current;
		if (Listeners.TryGetValue(eventType, out current))
			Listeners[eventType] = Delegate.Remove(current, handler);
	}

	static T Get<T>(GameEvent eventType) where T : class
	{
		Delegate current;
		Listeners.TryGetValue(eventType, out current);
		// 'as' gives null when the stored delegate has another type, so a Broadcast whose argument
		// types differ from the listeners' does nothing.
		return current as T;
	}

	public static void AddListener(GameEvent eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(GameEvent eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(GameEvent eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(GameEvent eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

	public static void RemoveListener(GameEvent eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(GameEvent eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(GameEvent eventType, Callback<T, U> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V>(GameEvent eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }

	public static void Broadcast(GameEvent eventType)
	{
		Callback callback = Get<Callback>(eventType);
		if (callback != null) callback();
	}

	public static void Broadcast<T>(GameEvent eventType, T arg1)
	{
		Callback<T> callback = Get<Callback<T>>(eventType);
		if (callback != null) callback(arg1);
	}

	public static void Broadcast<T, U>(GameEvent eventType, T arg1, U arg2)
	{
		Callback<T, U> callback = Get<Callback<T, U>>(eventType);
		if (callback != null) callback(arg1, arg2);
	}

	public static void Broadcast<T, U, V>(GameEvent eventType, T arg1, U arg2, V arg3)
	{
		Callback<T, U, V> callback = Get<Callback<T, U, V>>(eventType);
		if (callback != null) callback(arg1, arg2, arg3);
	}
}
