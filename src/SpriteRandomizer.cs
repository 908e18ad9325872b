using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class SpriteRandomizer : MonoBehaviour
{
	private void Awake()
	{
		tk2dSprite component = GetComponent<tk2dSprite>();
		component.FlipX = Random.value > 0.5f;
		component.FlipY = Random.value > 0.5f;
		component.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
	}
}
