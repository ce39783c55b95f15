/*
 * A lazily created singleton that maps event names to UnityEvents, and every static method goes
 * through Instance. AddEventListener creates the event the first time a name is used, while
 * removing or triggering an unknown name does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LANRIDOREventManager{
	private readonly Dictionary <string, UnityEngine.Events.UnityEvent> eventDictionary;
	
	public static LANRIDOREventManager instance;
	
	private LANRIDOREventManager()
	{
		eventDictionary = new Dictionary <string, UnityEngine.Events.UnityEvent>();
	}

	
	public static LANRIDOREventManager Instance
	{
		get
		{
			// The instance is created on first access from any of the static methods.
			return instance ?? (instance = new LANRIDOREventManager());
		}
	}
	
	public static void AddEventListener(string eventName, UnityEngine.Events.UnityAction listener)
	{
		UnityEngine.Events.UnityEvent thisEvent = null;
		if (Instance.eventDictionary.TryGetValue (eventName, out thisEvent))
		{
			thisEvent.AddListener (listener);
		} 
		else
		{
			thisEvent = new UnityEngine.Events.UnityEvent ();
			thisEvent.AddListener (listener);
			Instance.eventDictionary.Add (eventName, thisEvent);
		}
	}
	
	public static void RemoveEventListener(string eventName, UnityEngine.Events.UnityAction listener)
	{
		UnityEngine.Events.UnityEvent thisEvent = null;
		if (Instance.eventDictionary.TryGetValue (eventName, out thisEvent))
		{
			thisEvent.RemoveListener (listener);
		}
	}
	
	public static void TriggerEvent(string eventName)
	{

		UnityEngine.Events.UnityEvent thisEvent = null;

		if (Instance.eventDictionary.TryGetValue (eventName, out thisEvent))
		{
			// This runs every listener registered under the name, with no arguments.
			thisEvent.Invoke ();
		}
	}
}
