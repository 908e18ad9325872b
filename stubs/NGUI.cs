// Stand-in for the NGUI library: only the members the game calls; plain behaviour, nothing is rendered.
// Widgets keep the values they are given, tweens reach their end values over their duration, and
// buttons and toggles run their delegates when the host clicks them (SimulateClick).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Kept as target and method name, as NGUI serializes it, so a copy made by Instantiate that
	// points mTarget at the copied behaviour calls the copy.
	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;
	[NonSerialized] private Callback mCachedCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = mTarget != null ? call.Method.Name : null;
	}

	public bool Execute()
	{
		if (mMethodName != null)
		{
			if (mTarget == null) return false;
			if (mCachedCallback == null || !ReferenceEquals(mCachedCallback.Target, mTarget))
				mCachedCallback = Bind(mTarget, mMethodName);
		}
		if (mCachedCallback == null) return false;
		mCachedCallback();
		return true;
	}

	private static Callback Bind(MonoBehaviour target, string methodName)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method != null) return (Callback)Delegate.CreateDelegate(typeof(Callback), target, method);
		}
		return null;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		Add(list, callback);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}
}

public class UIDrawCall
{
	public int renderQueue;
}

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint { relative = 1f };
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint { relative = 1f };

	/// <summary>
	/// Anchors are only stored in this stub: setting them neither moves nor resizes the widget,
	/// where NGUI recomputes the widget's rect from its anchors.
	/// </summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
	}

	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		SetAnchor(go);
		leftAnchor.relative = 0f; leftAnchor.absolute = left;
		bottomAnchor.relative = 0f; bottomAnchor.absolute = bottom;
		rightAnchor.relative = 1f; rightAnchor.absolute = right;
		topAnchor.relative = 1f; topAnchor.absolute = top;
	}
}

public class UIWidget : UIRect
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int depth;
	// Nothing is drawn, so no widget has a draw call.
	[NonSerialized] public UIDrawCall drawCall;
}

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public Effect effectStyle = Effect.None;
	public Vector2 effectDistance = new Vector2(1f, 1f);

	[SerializeField] private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		// Only the collider, or the component when there is no collider, is switched, and the
		// button keeps its colour, where NGUI also moves the button to its disabled look with
		// disabledColor.
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	/// <summary>The host's click: runs onClick (as UIButton.current) and sends OnClick to the object, as NGUI's camera does.</summary>
	public void SimulateClick()
	{
		Collider col = GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		if (isEnabled && current == null)
		{
			current = this;
			try { EventDelegate.Execute(onClick); }
			finally { current = null; }
		}
		gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[NonSerialized] private bool mIsActive = true;
	[NonSerialized] private bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	protected void OnEnable()
	{
		list.Add(this);
	}

	protected void OnDisable()
	{
		list.Remove(this);
	}

	protected void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	private void Set(bool state)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != this && other.group == group) other.Set(false);
			}
		}
		mIsActive = state;
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	/// <summary>The host's click: flips the value (a toggle in a group only turns on), which runs onChange.</summary>
	public void SimulateClick()
	{
		Collider col = GetComponent<Collider>();
		if (!enabled || (col != null && !col.enabled)) return;
		value = !value;
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public List<Transform> GetChildList()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
		if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.Compare(a.name, b.name));
		return children;
	}

	public void Reposition()
	{
		Place(GetChildList());
	}

	/// <summary>Lays the grid out with the element moved to the given cell.</summary>
	public void RepositionElement(Transform element, int index)
	{
		List<Transform> children = GetChildList();
		if (children.Remove(element)) children.Insert(Math.Min(Math.Max(index, 0), children.Count), element);
		Place(children);
	}

	private void Place(List<Transform> children)
	{
		for (int i = 0; i < children.Count; i++)
		{
			Transform t = children[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	// Nothing is scrolled: the content stays where the grid put it.
	public void ResetPosition()
	{
	}
}

public class UIInput : MonoBehaviour
{
	[SerializeField] private string mValue = "";

	/// <summary>
	/// A plain flag in this stub: setting it focuses nothing and opens no keyboard, unlike NGUI,
	/// whose setter selects or releases the input.
	/// </summary>
	public bool isSelected { get; set; }

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}

	public void RemoveFocus()
	{
		isSelected = false;
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	[NonSerialized] private bool mActive;

	public bool isPlaying { get { return mActive; } }

	/// <summary>
	/// Frames never advance in this stub, so once played the animation counts as playing for good,
	/// where NGUI's stops a non-looping animation after its last frame.
	/// </summary>
	public void Play()
	{
		mActive = true;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public static UITweener current;

	public Style style = Style.Once;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] private float mFactor;
	[NonSerialized] private bool mForward = true;

	public AnimationOrTween.Direction direction
	{
		get { return mForward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse; }
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float step = duration > 0f ? delta / duration : 1f;
		mFactor += mForward ? step : -step;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= (float)Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mForward = false; }
			else if (mFactor < 0f) { mFactor = -mFactor; mForward = true; }
		}

		if (style == Style.Once && (mForward ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = mForward ? 1f : 0f;
			OnUpdate(mFactor, true);
			enabled = false;
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onFinished); }
				finally { current = null; }
			}
		}
		else
		{
			OnUpdate(Math.Min(Math.Max(mFactor, 0f), 1f), false);
		}
	}

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
		Update();
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	[NonSerialized] private bool mHasStart;
	[NonSerialized] private Vector3 mPos;
	[NonSerialized] private Quaternion mRot;
	[NonSerialized] private Vector3 mScale;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		if (!mHasStart)
		{
			mHasStart = true;
			mPos = transform.position;
			mRot = transform.rotation;
			mScale = transform.localScale;
		}
		transform.position = Vector3.Lerp(from != null ? from.position : mPos, to.position, factor);
		transform.rotation = Quaternion.Slerp(from != null ? from.rotation : mRot, to.rotation, factor);
		transform.localScale = Vector3.Lerp(from != null ? from.localScale : mScale, to.localScale, factor);
	}
}
