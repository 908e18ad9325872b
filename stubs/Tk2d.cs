// Stand-in for 2D Toolkit (tk2d): only the members the game calls; plain behaviour, nothing is rendered.
// Sprites keep the sprite, collection, colour and scale they are given, animators play the clips of
// their library by name over the clip's frames and fps, and a tk2dUIItem raises its events when the
// host clicks it (SimulateClick).
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		}
		return -1;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] private tk2dSpriteCollectionData collection;
	[SerializeField] private int _spriteId = -1;
	// The art is a placeholder that may lack the name asked for: the sprite keeps the name anyway.
	[SerializeField] private string _spriteName = "";
	[SerializeField] private Color _color = new Color(1f, 1f, 1f, 1f);
	[SerializeField] private Vector3 _scale = new Vector3(1f, 1f, 1f);

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { collection = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public bool FlipX
	{
		get { return _scale.x < 0f; }
		set { _scale.x = value ? -Math.Abs(_scale.x) : Math.Abs(_scale.x); }
	}

	public bool FlipY
	{
		get { return _scale.y < 0f; }
		set { _scale.y = value ? -Math.Abs(_scale.y) : Math.Abs(_scale.y); }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (collection != null && _spriteId >= 0 && _spriteId < collection.spriteDefinitions.Length && collection.spriteDefinitions[_spriteId] != null)
				return collection.spriteDefinitions[_spriteId];
			return new tk2dSpriteDefinition { name = _spriteName };
		}
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
		tk2dSpriteDefinition def = CurrentSprite;
		_spriteName = def.name ?? "";
	}

	public bool SetSprite(string spriteName)
	{
		_spriteName = spriteName ?? "";
		_spriteId = collection != null ? collection.GetSpriteIdByName(spriteName) : -1;
		return _spriteId != -1;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		SetSprite(newSpriteId);
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		return SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);

	// Nothing is drawn, so there is no mesh to rebuild.
	public void Commit()
	{
	}
}

/// <summary>
/// Frames here hold nothing, unlike tk2d's, which name the sprite collection and sprite to show.
/// </summary>
[Serializable]
public class tk2dSpriteAnimationFrame
{
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	/// <summary>
	/// Only three of tk2d's wrap modes exist here; tk2d also has LoopSection, PingPong, RandomFrame
	/// and RandomLoop.
	/// </summary>
	public enum WrapMode
	{
		Loop,
		Once,
		Single,
	}

	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip clip in clips)
		{
			if (clip != null && clip.name == name) return clip;
		}
		return null;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] private tk2dSpriteAnimation library;
	public int defaultClipId;

	[NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	[NonSerialized] private tk2dSpriteAnimationClip currentClip;
	[NonSerialized] private float clipTime;
	[NonSerialized] private bool playing;

	public tk2dSpriteAnimation Library
	{
		get { return library; }
		set { library = value; }
	}

	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length ? library.clips[defaultClipId] : null; }
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return currentClip; }
	}


	public int CurrentFrame
	{
		get
		{
			if (currentClip == null || currentClip.frames.Length == 0) return 0;
			if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) return (int)clipTime % currentClip.frames.Length;
			return Math.Min((int)clipTime, currentClip.frames.Length - 1);
		}
	}

	public bool IsPlaying(string name)
	{
		return playing && currentClip != null && currentClip.name == name;
	}

	public bool IsPlaying(tk2dSpriteAnimationClip clip)
	{
		return playing && currentClip != null && currentClip == clip;
	}

	public void Play()
	{
		Play(currentClip ?? DefaultClip);
	}

	// A name the library lacks plays nothing.
	public void Play(string name)
	{
		Play(library != null ? library.GetClipByName(name) : null);
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null)
		{
			playing = false;
			return;
		}
		currentClip = clip;
		clipTime = 0f;
		playing = clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Single;
	}

	public void Stop()
	{
		playing = false;
	}

	public void StopAndResetFrame()
	{
		playing = false;
		clipTime = 0f;
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	/// <summary>
	/// Only the clip time advances, at fps frames per second; unlike tk2d, no sprite is set to the
	/// current frame, so the attached sprite never changes.
	/// </summary>
	public void UpdateAnimation(float deltaTime)
	{
		if (!playing || currentClip == null) return;
		clipTime += deltaTime * currentClip.fps;
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && clipTime >= currentClip.frames.Length)
		{
			playing = false;
			if (AnimationCompleted != null) AnimationCompleted(this, currentClip);
		}
	}
}

public class tk2dUIItem : MonoBehaviour
{
	[field: NonSerialized] public event Action OnDown;
	[field: NonSerialized] public event Action OnRelease;
	[field: NonSerialized] public event Action OnUp;
	[field: NonSerialized] public event Action OnClick;

	/// <summary>The host's click: a press and release over the item, raising OnDown, OnRelease, OnUp and OnClick.</summary>
	public void SimulateClick()
	{
		Collider col = GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		if (OnDown != null) OnDown();
		if (OnRelease != null) OnRelease();
		if (OnUp != null) OnUp();
		if (OnClick != null) OnClick();
	}
}
