/*
 * Coroutine that spawns a burst of blood prefab copies just above this object. Each copy is flung
 * upward with a random force, put on the "Blood" layer and given a random transparency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BloodSplatter : MonoBehaviour {

	[SerializeField] private GameObject _blood;

	[SerializeField] private int minObjects = 20;
	[SerializeField] private int maxObjects = 30;
	[SerializeField] private float minYForce = 250;
	[SerializeField] private float maxXForce = 75;
	[SerializeField] private float maxYForce = 750;


	/// <summary>
	/// The caller must run this through StartCoroutine. The prefab needs Rigidbody2D and tk2dSprite
	/// components.
	/// </summary>
	public IEnumerator SpawnBlood()
	{
		int count = Random.Range(minObjects,maxObjects);
		for(int i = 0; i < count; ++i){
			Vector3 pos = transform.position; 
			pos.y += Random.Range(0.3f,0.5f);
			pos.x += Random.Range(-0.25f,0.25f);
			GameObject clone = Instantiate(_blood, pos, Quaternion.identity)as GameObject;
			clone.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-maxXForce,maxXForce), Random.Range(minYForce,maxYForce)));
			clone.layer = LayerMask.NameToLayer("Blood");
			Color col = clone.GetComponent<tk2dSprite>().color;
			col.a = Random.value;
			clone.GetComponent<tk2dSprite>().color = col;
			// Yields after every second clone, so the burst spreads over frames two clones at a
			// time.
			if((i % 2) == 1){
				yield return null;
			}
		}
	}
}
