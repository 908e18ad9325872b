/// <summary>
/// Supplies a UI time step that ignores Time.timeScale. Init sets the real-time reference and the
/// step to Time.maximumDeltaTime. Each Update measures the step since the previous call, and
/// deltaTime returns it. Before Init, the step is 1/60.
/// </summary>
public static class tk2dUITime
{
  private static float _deltaTime = 1.0f / 60.0f;
  public static float deltaTime { get { return _deltaTime; } }
  
  private static double lastRealTime;
  
  public static void Init()
  {
    lastRealTime = UnityEngine.Time.realtimeSinceStartup;
    _deltaTime = UnityEngine.Time.maximumDeltaTime;
  }
  
  public static void Update()
  {
    double realTime = UnityEngine.Time.realtimeSinceStartup;
    if (UnityEngine.Time.timeScale < 1.0e-3f)
    {
      // A near-zero timeScale would make the other branch divide by almost nothing, so real
      // elapsed time is used instead, capped at 1/15 s. For example, a 0.2 s gap gives a step of
      // about 0.0667.
      _deltaTime = UnityEngine.Mathf.Min(1.0f / 15.0f, (float) (realTime - lastRealTime));
    }
    else
    {
      // Dividing by timeScale undoes slow motion: a deltaTime of 0.01 at a timeScale of 0.5 gives
      // 0.02.
      _deltaTime = UnityEngine.Time.deltaTime / UnityEngine.Time.timeScale;
    }
    lastRealTime = realTime;
  }
}
