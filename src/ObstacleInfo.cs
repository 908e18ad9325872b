/*
 * Mutable record of an obstacle's components and current types, shared by reference with
 * DeadlyObstacle, which rewrites it during night conversion.
 */
using UnityEngine;

public class ObstacleInfo
{
	public NightType Night;

	public DeathType Death;

	public ObstacleType Obstacle;

	public Transform Trans;

	public PointAwarder PointAward;

	public tk2dSprite Sprite;

	public tk2dSpriteAnimator Animator;
}
