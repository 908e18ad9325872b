/*
 * Installs the Android API binding in Awake, which Unity runs before any Start.
 */
using UnityEngine;

namespace TapjoyUnity.Internal
{
  public sealed class TapjoyUnityInit : MonoBehaviour
  {
    void Awake()
    {
      ApiBindingAndroid.Install();
    }
  }
}
