/*
 * Sample runtime callbacks whose user id is always an empty string.
 */
namespace TapjoyUnity
{
  public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
  {
    public override string GetFyberUserId()
    {
      return string.Empty; // iOS-only
    }
  }
}
