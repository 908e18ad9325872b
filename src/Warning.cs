/*
 * Destroys itself half a second after Start. SetYPosition keeps the icon's x and sets its z to 0.
 */
using UnityEngine;

public class Warning : MonoBehaviour {
	[SerializeField] 
	GameObject _icon;
	
	private void Start () {
		Destroy( gameObject,0.5f);
	}
	
	public void SetYPosition(float Yposition)
	{
		_icon.transform.position = new Vector3(_icon.transform.position.x,Yposition);
	}
}
