// Stand-ins for the sign-in services: the game's login manager (SkyVuLoginManager, which signs in
// through Facebook and then Parse), the Facebook plugin (FacebookCombo) and the Twitter plugin
// (TwitterCombo, TwitterManager). Each signs in one local player, named after the host's user,
// at once and raises the success events the game waits for; the login manager then hands over to
// the game, which fetches the player's data and ends the sign-in. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using Parse;
using UnityEngine;

public class SkyVuLoginManager
{
	private static SkyVuLoginManager _instance;

	public static SkyVuLoginManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SkyVuLoginManager();
			}
			return _instance;
		}
	}

	/// True while a sign-in is under way; the game clears it when its data has been synced.
	public bool LoggingIn { get; set; }

	/// What the game does once the player is signed in to the server (given by the boot scene).
	public Action LoggedIn { get; set; }

	/// Opens the Facebook session, then signs the player in to the server.
	public void Login()
	{
		LoggingIn = true;
		FacebookCombo.OpenSession();
		FetchUserInfo();
	}

	/// Reads the player's profile through the open Facebook session and signs them in to the server
	/// with it.
	public void FetchUserInfo()
	{
		if (!FacebookCombo.isSessionValid())
		{
			Debug.Log("Login: no Facebook session to fetch the user from.");
			LoggingIn = false;
			return;
		}
		LoggingIn = true;
		string name = FacebookCombo.UserName;
		ParseUser.SignIn(name, new Dictionary<string, string> { { "FBName", name } });
		Debug.Log("Login: signed in as " + name);
		if (LoggedIn != null) LoggedIn();
	}

	/// The overlay that covers the screen while signing in; sign-in here ends at once, so nothing
	/// is shown.
	public void ShowLoginOverlay()
	{
	}
}

public static class FacebookCombo
{
	private static bool _sessionOpened;

	/// The name the local player goes by.
	internal static string UserName
	{
		get
		{
			string name = Environment.UserName;
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}

	internal static void OpenSession()
	{
		_sessionOpened = true;
	}

	/// A session is open once the player has logged in here, or while the signed-in server user,
	/// made from an earlier session, is kept on the device.
	public static bool isSessionValid()
	{
		return _sessionOpened || ParseUser.CurrentUser != null;
	}
}

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;

	internal static void LoginSucceeded(string username)
	{
		if (loginSucceededEvent != null) loginSucceededEvent(username);
	}

	internal static void RequestDidFinish(object result)
	{
		if (requestDidFinishEvent != null) requestDidFinishEvent(result);
	}

	internal static void RequestDidFail(string error)
	{
		if (requestDidFailEvent != null) requestDidFailEvent(error);
	}
}

public static class TwitterCombo
{
	private static string _username;

	public static void init(string consumerKey, string consumerSecret)
	{
	}

	public static bool isLoggedIn()
	{
		return _username != null;
	}

	/// Signs the local player in and raises loginSucceededEvent with their name.
	public static void showLoginDialog()
	{
		_username = FacebookCombo.UserName;
		TwitterManager.LoginSucceeded(_username);
	}

	/// Logs the tweet and raises requestDidFinishEvent with what was posted, or requestDidFailEvent
	/// when no one is logged in or the image is missing.
	public static void postStatusUpdate(string status, string pathToImage)
	{
		if (!isLoggedIn())
		{
			TwitterManager.RequestDidFail("Not logged in to Twitter.");
			return;
		}
		if (!string.IsNullOrEmpty(pathToImage) && !System.IO.File.Exists(pathToImage))
		{
			TwitterManager.RequestDidFail("No image at " + pathToImage);
			return;
		}
		Debug.Log("Twitter: @" + _username + " posted \"" + status + "\"" + (string.IsNullOrEmpty(pathToImage) ? string.Empty : " with " + pathToImage));
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["text"] = status;
		result["user"] = _username;
		TwitterManager.RequestDidFinish(result);
	}
}
