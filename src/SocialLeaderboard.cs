/*
 * Frenemy holds one leaderboard row. SocialLeaderboard draws rows into a fixed set of picture
 * slots and, on click, switches to another leaderboard object. Awake must run before
 * RefreshFrenemies, because it finds each slot's name and score text objects as the slot's first
 * and second children. Subclasses override both methods and call the base.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of leaderboard data; isPlayer selects the highlight colour for the name.
/// </summary>
[System.Serializable]
public class Frenemy
{
	public string name = string.Empty;
	public Texture profilePic;
	public int highScore;
	public bool isPlayer;
}

/// <summary>
/// Controls the social leaderboard.
/// </summary>
public class SocialLeaderboard : UIButtonBase
{
	[SerializeField]
	private AudioClip _click;
	
	List<Frenemy> _frenemies = new List<Frenemy>();
	
    public List<Frenemy> Frenemies
    {
        get
        {
            return _frenemies;
        }
        set
        {
            _frenemies = value;
        }
    }
	
	[SerializeField]
	private GameObject _enableThisLeaderboard;
	
	[SerializeField]
	private GameObject _nameScorePrefab;
	
	
	/// <summary>
	/// The slot count caps how many rows can be drawn. Each slot needs its name text as child 0 and
	/// its score text as child 1.
	/// </summary>
	[SerializeField]
	private GameObject[] _picture;
	
	private GameObject[] _name;
	
	private GameObject[] _score;
	
	[SerializeField]
	private Color _userNameColor;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake()
	{
		_name = new GameObject[_picture.Length];
		_score = new GameObject[_picture.Length];
		
		for(int i=0; i < _picture.Length; i++)
		{
			_name[i] = _picture[i].transform.GetChild(0).gameObject;
			_score[i] = _picture[i].transform.GetChild(1).gameObject;
		}
	}
	
	/// <summary>
	/// Refreshes the scores from the store frenemies list.
	/// </summary>
	public virtual void RefreshFrenemies(List<Frenemy> frenemies)
	{
		// Row i goes to slot i, so the list may hold at most _picture.Length entries. Slots past
		// the end of a shorter list keep whatever they showed before.
		for(int i = 0; i < frenemies.Count; i++)
		{
			// A row without a picture leaves the slot's previous texture in place.
			if(frenemies[i].profilePic != null)
			{
				_picture[i].GetComponent<Renderer>().material.mainTexture = frenemies[i].profilePic;
			}
			_name[i].GetComponent<tk2dTextMesh>().text = frenemies[i].name;
			if(frenemies[i].isPlayer)
			{
				_name[i].GetComponent<tk2dTextMesh>().color = _userNameColor;
			}
			else
			{
				_name[i].GetComponent<tk2dTextMesh>().color = Color.white;
			}
			// Commit applies the new text and colour to the tk2d text mesh.
			_name[i].GetComponent<tk2dTextMesh>().Commit();
			_score[i].GetComponent<tk2dTextMesh>().text = frenemies[i].highScore.ToString();
			_score[i].GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	/// <summary>
	/// Click event to switch to the other leaderboard.
	/// </summary>
	public override void ClickEvent()
	{
		SoundManager.Instance.Play(_click);
		// This object hides itself only when a target is set; otherwise it logs an error and stays
		// visible.
		if(_enableThisLeaderboard != null)
		{
			_enableThisLeaderboard.SetActive(true);
			gameObject.SetActive(false);
		}
		else
		{
			Debug.LogError("Other leaderboard not assigned");
		}
	}
}
