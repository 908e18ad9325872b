/*
 * Inspector-editable entry that links a set of level skins to whether jumping over a night spike
 * plays particles.
 */
using UnityEngine;

[System.Serializable]
public class JumpOverOptions
{
	public string Description;

	public Enums.LevelSkinType[] Levels;

	public bool UsesParticles;
}
