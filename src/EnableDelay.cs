/*
 * Turns the listed objects off on Start and back on at the end of that frame, skipping null
 * entries when reactivating.
 */
using UnityEngine;

public class EnableDelay : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _items;

    private void Start()
    {
        foreach (GameObject g in _items) g.SetActive(false);
        StartCoroutine(Wait());
    }

    private System.Collections.IEnumerator Wait()
    {
        yield return new WaitForEndOfFrame();
        foreach (GameObject g in _items) if (g != null) g.SetActive(true);
    }
}
