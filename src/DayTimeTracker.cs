/*
 * Advances a day counter in real time while a session is in progress and maps the fractional part
 * through a curve to a normalized time of day. It unlocks two achievements on the way and says
 * whether the moon is visible.
 */
using UnityEngine;

public class DayTimeTracker : MonoBehaviour {
	/// <summary>
	/// The moon is out while the normalized time is in [0.3357, 0.8484).
	/// </summary>
	private const float MOON_RISE_TIME = 0.3357f;
	private const float MOON_DURATION = 0.5127f;

	[SerializeField]
	private float _dayStart = 0;

	[SerializeField]
	private float _dayLength = 60.0f;

	[SerializeField]
	private AnimationCurve _daytimeProfile = AnimationCurve.Linear(0, 0, 1, 1);

	private bool _checkedNightAchievement;
	private bool _checkedDayNightAchievement;

	public static DayTimeTracker Instance { get; private set; }

	public float Day {get; private set;}
	public float NormalizedTimeOfDay { get; private set; }

	public void Awake() {
		DayTimeTracker.Instance = this;
		Day = _dayStart;
		// The whole part of Day counts elapsed days, and only the fractional part feeds the curve.
		NormalizedTimeOfDay = _daytimeProfile.Evaluate(Day % 1);
	}

	public void Update() {
		if (DayShouldProgress()) {
			SetDayAndTime();
			CheckForDayNightBasedAchievements();
		}
	}

	private bool DayShouldProgress() {
		return Interface.Instance != null && Interface.Instance.CurrentGameState == Enums.GameState.InSession;
	}

	private void SetDayAndTime() {
		// Dividing by timeScale cancels slow motion. At timeScale 0.5 and deltaTime 0.01, real
		// time is 0.02, so Day grows by 0.02 / 60 with the default length.
		float realtimeDelta = Time.deltaTime * 1 / Time.timeScale;
		Day += realtimeDelta / _dayLength;
		float normalized = Day % 1;
		NormalizedTimeOfDay = _daytimeProfile.Evaluate(normalized);
	}

	private void CheckForDayNightBasedAchievements() {
		// Each achievement is sent at most once per component lifetime, and the flags are never
		// reset.
		if (!_checkedNightAchievement && NormalizedTimeOfDay > 0.45) {
			SocialMediaManager.Instance.UnlockAchievement(Achievement.GoatsGoneWild);
			_checkedNightAchievement = true;
		}
		if (!_checkedDayNightAchievement && Day > 1) {
			SocialMediaManager.Instance.UnlockAchievement(Achievement.AintNobodyGoatTimeForDat);
			_checkedDayNightAchievement = true;
		}
	}

	public bool MoonIsOut() {
		if (NormalizedTimeOfDay >= MOON_RISE_TIME && NormalizedTimeOfDay < MOON_RISE_TIME + MOON_DURATION) {
			return true;
		}

		return false;
	}
}
