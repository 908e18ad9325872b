/*
 * Skins a ground block with a day or night tiled sprite. When _addQueue is set, it also keeps the
 * block in Interface's BlocksOnScreen list while a camera sees it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformBlocks : MonoBehaviour
{
	[SerializeField]
	private bool _addQueue = true;

	public void SetupSkin(LevelSpawnInfo spawnInfo)
	{
		// The sprite is first set by name in the current collection, then re-resolved in the
		// skin's collection when one is given. For example, a moon-out level uses Night/Ground.
		string timeOfDay = spawnInfo.MoonIsOut ? "Night" : "Day";
		string spriteName = timeOfDay + "/Ground";
		GetComponent<tk2dTiledSprite>().SetSprite(spriteName);
		if (spawnInfo.SpriteCollection != null)
		{
			GetComponent<tk2dTiledSprite>().SetSprite(spawnInfo.SpriteCollection, spriteName);
		}
	}

	private void OnBecameVisible()
	{
		// The Contains check keeps each block listed only once.
		if (_addQueue && Interface.Instance.BlocksOnScreen != null && !Interface.Instance.BlocksOnScreen.Contains(gameObject))
		{
			Interface.Instance.AddBlock(gameObject);
		}
	}

	private void OnBecameInvisible()
	{
		if (_addQueue && Interface.Instance.BlocksOnScreen != null)
		{
			Interface.Instance.BlocksOnScreen.Remove(gameObject);
		}
	}

	/// <summary>
	/// Also removes the block when it is destroyed while still visible.
	/// </summary>
	private void OnDestroy()
	{
		if (_addQueue && Interface.Instance.BlocksOnScreen != null)
		{
			Interface.Instance.BlocksOnScreen.Remove(gameObject);
		}
	}
}
