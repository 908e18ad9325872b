using UnityEngine;

/// <summary>
/// Controls the Facebook Post Screenshot button.
/// </summary>
public class FBPostScore : UIButtonBase {

    public override void ClickEvent()
    {
    }
}
