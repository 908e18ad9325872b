/*
 * Randomizes a sprite once on Awake: each axis flips with even odds, and the z rotation is uniform
 * from 0 to 360 degrees.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class SpriteRandomizer : MonoBehaviour
{
	private void Awake()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		sprite.FlipX = Random.value > 0.5f;
		sprite.FlipY = Random.value > 0.5f;
		sprite.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
	}
}
