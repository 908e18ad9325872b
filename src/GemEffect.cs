/*
 * Colours a gem's particle firework, then plays it while hiding the gem. SetGemColor must run
 * before Explode, because it caches the ParticleSystem and the gem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GemEffect : MonoBehaviour {

	[SerializeField] private bool _whiteParticles;
	[SerializeField] private Color[] _gemColors;
	[SerializeField] private Color _lessWhite;
	private ParticleSystem _gemFirework;
	private Dictionary<string, int> spriteNameToIndex = new Dictionary<string, int>(){
		{ "Gem_Yellow", 0 },
		{ "Gem_Green", 1 },
		{ "Gem_Red", 2 },
		{ "Gem_Orange", 3 },
		{ "Gem_Pink", 4 }
		}; 

	private GameObject _gem;

	public void SetGemColor(string sprite, GameObject gem){
		_gemFirework = GetComponent<ParticleSystem>();
		if(_whiteParticles){
			_gemFirework.startColor = _lessWhite;
		}else{
			// The sprite name must be one of the five keys or the dictionary lookup throws, and
			// _gemColors needs an entry at each mapped index.
			_gemFirework.startColor = _gemColors[spriteNameToIndex[sprite]];
		}
		_gem = gem;		
	}

	public IEnumerator Explode(){
		_gem.GetComponent<Renderer>().enabled = false;
		_gemFirework.Play();
		yield return new WaitForSeconds(_gemFirework.startLifetime + 0.1f);
		// Destroys the gem, not this effect object.
		Destroy(_gem);
	}
}
