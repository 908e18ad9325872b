/*
 * On Start, sets each listed renderer's material one render queue above the highest the interface
 * reports, so they draw after it.
 */
using UnityEngine;

public class UIRenderInFront : MonoBehaviour
{
	[SerializeField] private Renderer[] _renderers;

	private void Start()
	{
		SetRenderersInFront();
	}
	
	private void SetRenderersInFront()
	{
		int highestRenderQueue = Interface.Instance.GetHighestRenderQueue();
		foreach (Renderer renderer in _renderers)
		{
			renderer.material.renderQueue = highestRenderQueue + 1;
		}
	}
}
