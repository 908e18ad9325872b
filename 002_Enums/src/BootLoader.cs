using UnityEngine;

public class BootLoader : MonoBehaviour
{
	/// <summary>
	/// Stored with each run sent; runs from the leaderboards and searches are kept only when their
	/// version is this one.
	/// </summary>
	public const string VERSION_NUMBER = "1.0";
}
