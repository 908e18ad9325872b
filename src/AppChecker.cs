/*
 * Reports whether an Android package can be launched by asking the current activity's
 * PackageManager for a launch intent for the given package ID.
 */
using UnityEngine;
using System;

public class AppChecker : MonoBehaviour 
{
	public static bool IsAppInstalled (string bundleID) 
	{
		// These are JNI calls into the Android player and need an Android runtime to work.
		AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ca 			    = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager    = ca.Call<AndroidJavaObject>("getPackageManager");

		Debug.Log("********CheckingForApp ");
		AndroidJavaObject launchIntent = null ;

		try{
		// if the app is installed, no errors. Else, doesn't get past next line
		launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage",bundleID); 
		} catch(Exception ex){
			// Any Java or JNI failure counts as not installed instead of being passed on to the
			// caller.
			Debug.Log ("App " + bundleID + " is not Installed.") ;
			Debug.Log ("App Checker Exception: " + ex.Message);
			return false;
		}
		//if it doesn't exist.
		if (launchIntent == null)
			return false;

		return true;
	}
}
