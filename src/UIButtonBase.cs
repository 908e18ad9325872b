/*
 * Base class for clickable tk2d UI items. While enabled, it routes the item's click, up, down and
 * release events to overridable methods, and subclasses must implement ClickEvent.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
[RequireComponent(typeof(BoxCollider))]
public abstract class UIButtonBase : MonoBehaviour
{
    private tk2dUIItem _ui;

    /// <summary>
    /// Subclasses that override this must call base. The matching unsubscribe in OnDisable means
    /// re-enabling never attaches a handler twice.
    /// </summary>
    public virtual void OnEnable()
    {
        if ((_ui = GetComponent<tk2dUIItem>()) != null)
        {
            _ui.OnClick += ClickEvent;
            _ui.OnUp += UpEvent;
            _ui.OnDown += DownEvent;
            _ui.OnRelease += ReleaseEvent;
        }
        else
        {
            Debug.Log("Attach Tk 2d UIItem Script to: " + gameObject.name);
        }
    }

    public abstract void ClickEvent();

    public virtual void DownEvent() { }
    public virtual void UpEvent() { }
    public virtual void ReleaseEvent() { }

    public virtual void OnDisable()
    {
        if (_ui != null)
        {
            _ui.OnClick -= ClickEvent;
            _ui.OnUp -= UpEvent;
            _ui.OnDown -= DownEvent;
            _ui.OnRelease -= ReleaseEvent;
        }
    }

}
