/*
 * Spawns designer-configured effect prefabs when game moments happen. SelectObject makes a
 * weighted random pick among an opportunity's named options and spends one use from the matching
 * Event's spawn limit. A catch-fire broadcast from EventManager consumes the head of _pointEvents,
 * and does nothing once they are spent.
 * A game event from Interface fires every _gameEvents entry with that type. Each spawned object is
 * sent SetupEvent with this spawner, so it can fetch shared scene objects by string ID through
 * GetImportantObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EventSpawner : MonoBehaviour {
	[SerializeField]
	ObjectMapping[] _importantObjects;

	[SerializeField]
	Event[] _events = new Event[] { new Event() };
	[SerializeField]
	List<EventTimeOpportunity> _timeEvents = new List<EventTimeOpportunity>();
	[SerializeField]
	List<EventPointOpportunity> _pointEvents = new List<EventPointOpportunity>();
	[SerializeField]
	List<EventGameOpportunity> _gameEvents = new List<EventGameOpportunity>();
	
	public float CurrentTime { get; private set; }
	
	[Serializable]
	public class ObjectMapping  {
		public string ID;
		public GameObject Object;
	}
	[Serializable]
	public class Event {
		public string Name;
		public GameObject Prefab;
		/// <summary>
		/// Each spawn decrements this, and 0 means exhausted. The default -1 goes to -2, -3 and so
		/// on and never reaches 0, so it acts as unlimited; a value of 2 allows two spawns.
		/// </summary>
		public int AllowedSpawns = -1;
	}
	[Serializable]
	public class EventOpportunity {
		public Transform SpawnTransform;
		
		[Serializable]
		public class EventMapping {
			public string Event;
			public float Chance = 1f;
		}
		
		public EventMapping[] Options = new EventMapping[] { new EventMapping() };
		
		/// <summary>
		/// Weighted pick: with chances 1 and 3, normalize is 4. A roll of 2.5 minus 1 is 1.5, then
		/// minus 3 is -1.5, so the second option wins. Once random is at or below 0 it stays there,
		/// so a missing or exhausted name falls through to the later options. The result is null
		/// when nothing is left or Options is empty.
		/// </summary>
		public GameObject SelectObject(Event[] events) {
			float normalize = 0;
			foreach(EventMapping mapping in Options) {
				normalize += mapping.Chance;
			}
			float random = normalize * UnityEngine.Random.value;
			foreach(EventMapping mapping in Options) {   
				random -= mapping.Chance;
				if(random <= 0) {
					foreach(Event e in events) {
						if(e.Name == mapping.Event && e.AllowedSpawns != 0) {
							// The Event objects are shared, so the limit counts across every
							// opportunity that names this event.
							e.AllowedSpawns -= 1;
							return e.Prefab;
						}
					}
				}
			}
			return null;
		}
	}
	[Serializable]
	public class EventTimeOpportunity : EventOpportunity {
		public float Time = 30f;
	}
	[Serializable]
	public class EventPointOpportunity : EventOpportunity {
		public int Score = 10;
	}
	[Serializable]
	public class EventGameOpportunity : EventOpportunity {
		public Enums.GameEvent gameEvent;
	}
	
	/// <summary>
	/// Returns the first ID match. The result is null when no ID matches, and also when the object
	/// lacks a T component.
	/// </summary>
	public T GetImportantObject<T>(string name) where T : Component {
		foreach(ObjectMapping thing in _importantObjects) {
			if(thing.ID == name) {
				return thing.Object.GetComponent<T>();
			}
		}
		return null;
	}
	
	public virtual void Start() {
		CurrentTime = 0;
		Interface.Instance.OnGameEvent += OnGameEvent;
	}
	
	void OnEnable() {
		EventManager.OnCatchFire += SpawnCatchFire;
	}
	
	void OnDisable() {
		EventManager.OnCatchFire -= SpawnCatchFire;
	}
	
	void SpawnCatchFire() {
		// Always uses the first point opportunity, while one is left.
		if(_pointEvents.Count == 0) {
			return;
		}
		GameObject obj = _pointEvents[0].SelectObject(_events);
		if(obj != null) {
			Transform spawnTransform = transform;
			if(_pointEvents[0].SpawnTransform != null) {
				spawnTransform = _pointEvents[0].SpawnTransform;
			}
			GameObject go = (GameObject)Instantiate(obj, spawnTransform.position, spawnTransform.rotation);
			// SendMessage calls SetupEvent on every component of the new object, and
			// DontRequireReceiver lets objects without one pass silently.
			go.SendMessage("SetupEvent", this, SendMessageOptions.DontRequireReceiver);
		}
		// The entry is removed even when nothing was spawned, so each catch-fire spends exactly
		// one entry.
		_pointEvents.RemoveAt(0);
	}
	
	/// <summary>
	/// Every matching entry spawns, at the spawner's position with no rotation; SpawnTransform is
	/// not used here.
	/// </summary>
	public virtual void OnGameEvent(Enums.GameEvent gameEvent) {
		foreach(EventGameOpportunity opportunity in _gameEvents) {
			if(opportunity.gameEvent == gameEvent) {
				GameObject obj = opportunity.SelectObject(_events);
				if(obj != null) {
					GameObject go = (GameObject)Instantiate(obj, transform.position, Quaternion.identity);
					go.SendMessage("SetupEvent", this, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
