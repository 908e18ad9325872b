using System.Collections.Generic;
using UnityEngine;

public class PlatformBlocks : MonoBehaviour
{
	[SerializeField]
	private bool _addQueue = true;

	public void SetupSkin(LevelSpawnInfo spawnInfo)
	{
		string text = ((!spawnInfo.MoonIsOut) ? "Day" : "Night");
		string spriteName;
		spriteName = text + "/Ground";
		GetComponent<tk2dTiledSprite>().SetSprite(spriteName);
		if (spawnInfo.SpriteCollection != null)
		{
			GetComponent<tk2dTiledSprite>().SetSprite(spawnInfo.SpriteCollection, spriteName);
		}
	}

	private void OnBecameVisible()
	{
		if (_addQueue && Interface.Instance.BlocksOnScreen != null && !Interface.Instance.BlocksOnScreen.Contains(base.gameObject))
		{
			Interface.Instance.AddBlock(base.gameObject);
		}
	}

	private void OnBecameInvisible()
	{
		if (_addQueue && Interface.Instance.BlocksOnScreen != null)
		{
			Interface.Instance.BlocksOnScreen.Remove(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		if (_addQueue && Interface.Instance.BlocksOnScreen != null)
		{
			Interface.Instance.BlocksOnScreen.Remove(base.gameObject);
		}
	}
}
