/*
 * Level skin, moon state and sprite assets passed to each SetupSkin.
 */
using UnityEngine;

public class LevelSpawnInfo
{
	public Enums.LevelSkinType CurrentSkin;
	public bool MoonIsOut;
	public tk2dSpriteCollectionData SpriteCollection;
	public tk2dSpriteAnimation Library;
}
