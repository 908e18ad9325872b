/*
 * Reports through IsActive whether a login popup instance currently exists.
 */
using UnityEngine;

public class UIFBLoginPopup : UIPopup
{
    private static UIFBLoginPopup _instance;

    public static bool IsActive
    {
        get { return _instance != null; }
    }

    protected override void Awake()
    {
        base.Awake();

        _instance = this;
    }
}
