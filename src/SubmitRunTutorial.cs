/*
 * Guides the player to submit a run using an arrow and a dimming overlay. Each phase comes with a
 * target, buttons to disable and widgets to highlight; it points the arrow, enables the target
 * button, and raises the highlighted widgets above the overlay while restoring the ones raised
 * before. The end event points the arrow at the try-again button instead.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SubmitRunTutorial : MonoBehaviour
{
    [SerializeField]
    private List<UIButton> _buttonsToDisable;
    [SerializeField]
    private UISprite _arrow;
    [SerializeField]
    private UIButton _tryAgainButton;
    [SerializeField]
    private UIWidget[] _tryAgainWidgets;
    [SerializeField]
    private UISprite _overlay;
    [SerializeField]
    private GameObject _flag;
    [SerializeField]
    private UIWidget[] _flagWidgets;

    private UIButton _lastTarget;
    /// <summary>
    /// Widgets raised in the last phase with their saved depths, so the next phase can put them
    /// back.
    /// </summary>
    private HighlightedItem[] _previousItems;

    private void Awake()
    {
        EventManager.OnStartSubmitTutorial += StartTutorial;
    }

    private void StartTutorial()
    {
        foreach (var button in _buttonsToDisable)
            button.enabled = false;

        NextPhase(_flag, null, _flagWidgets);

        // Advance and end handlers are subscribed only once the start event has fired.
        EventManager.OnAdvanceSubmitTutorial += NextPhase;
        EventManager.OnEndSubmitTutorial += EndTutorial;
    }

    private void OnDisable()
    {
        EventManager.OnStartSubmitTutorial -= StartTutorial;
        EventManager.OnAdvanceSubmitTutorial -= NextPhase;
        EventManager.OnEndSubmitTutorial -= EndTutorial;
    }

    public void NextPhase(GameObject target, UIButton[] toDisable, UIWidget[] toHighlight)
    {
        bool arrow = target != null;
        bool highlight = toHighlight != null;
        _arrow.enabled = arrow;
        if (target != null) _arrow.SetAnchor(target.transform);
        _overlay.enabled = highlight;

        // The previous target is switched off before the new one is enabled, so it stops
        // responding once the arrow moves on.
        DisableLastTarget();

        if (target != null)
        {
            UIButton button = target.GetComponent<UIButton>();
            button.enabled = true;
            _lastTarget = button;
        }

        if (toDisable != null)
            foreach (var button in toDisable)
                if (button != null) button.enabled = false;

        if (_previousItems != null)
        {
            foreach (var item in _previousItems)
                item.item.depth = item.depth;
        }

        if (toHighlight != null)
        {
            _previousItems = new HighlightedItem[toHighlight.Length];

            for (int i = 0; i < toHighlight.Length; i++)
            {
                _previousItems[i].item = toHighlight[i];
                _previousItems[i].depth = toHighlight[i].depth;
                // One above the overlay depth, e.g. overlay 10 gives 11, so the widget draws over
                // the dim layer.
                toHighlight[i].depth = _overlay.depth + 1;
            }
        }
        else _previousItems = null;
    }

    private void EndTutorial()
    {
        DisableLastTarget();

        if (_tryAgainButton != null) _tryAgainButton.enabled = true;
        _arrow.enabled = true;
        if (_tryAgainButton != null) _arrow.SetAnchor(_tryAgainButton.gameObject);
        _overlay.enabled = true;

        // Adds the overlay depth rather than setting it, e.g. depth 2 with overlay 10 becomes 12.
        foreach (var widget in _tryAgainWidgets)
            widget.depth += _overlay.depth;
    }

    private void DisableLastTarget()
    {
        if (_lastTarget != null)
            _lastTarget.enabled = false;
    }
}
