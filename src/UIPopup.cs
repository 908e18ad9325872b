/*
 * Popups register in one static list, in Awake or later through AddToQueue, and TryClosePopup
 * closes the most recently added live entry. This gives back-button style stacking.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup : MonoBehaviour
{
	private static List<UIPopup> _popups = new List<UIPopup>();

	protected virtual void Awake()
	{
		AddToQueue();
	}

	protected void AddToQueue()
	{
		if (!_popups.Contains(this))
		{
			_popups.Add(this);
		}
	}

	protected void RemoveFromQueue()
	{
		if (_popups.Contains(this))
		{
			_popups.Remove(this);
		}
	}

	public virtual bool ClosePopup()
	{
		if (EventManager.OnUIButtonClicked != null)
		{
			EventManager.OnUIButtonClicked(UIButtonType.ClosePopup);
		}
		RemoveFromQueue();
		Destroy(gameObject);
		return true;
	}

	public static bool TryClosePopup()
	{
		// Destroyed popups compare equal to null under Unity's equality and are pruned before the
		// last entry is picked.
		_popups.RemoveAll(n => n == null);
		if (_popups.Count > 0)
		{
			Debug.Log("closing popup: " + _popups[_popups.Count - 1].name);
			return _popups[_popups.Count - 1].ClosePopup();
		}
		return false;
	}

}
