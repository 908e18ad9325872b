/*
 * Runs a collectible gem. On each enable it picks a random color, shared by its sprite and its
 * child effects. The first local-player contact plays a sound and adds one or two gems to the run,
 * score and lifetime totals. It then checks gem achievements against the stored total and bursts
 * the effects. The lifetime count is kept in ObscuredPrefs under GemsCollected.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GemCollect : MonoBehaviour
{
    [SerializeField]
    private string[] _gemColors;

    /// <summary>
    /// Set at the first collection and never cleared here, so later contacts, even after a
    /// re-enable, are ignored.
    /// </summary>
    private bool _triggered;

    private GemEffect[] _collectEffects;

    private int _totalGemsCollected
    {
        get
        {
            return ObscuredPrefs.GetInt("GemsCollected", 0);
        }
        set
        {
            ObscuredPrefs.SetInt("GemsCollected", value);
        }
    }

    private GameObject _sparkleEffect;

    private int _gemAward;

    private void Awake()
    {
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs during
        // replay playback.
        if (ReplayManager.Instance.Mode == ReplayMode.Play)
        {
            Destroy(gameObject);
        }
        _collectEffects = GetComponentsInChildren<GemEffect>();
        _sparkleEffect = GetComponentInChildren<SpriteRandomizer>().gameObject;
        SetZOffsetForGemEffects();
    }

    private void SetZOffsetForGemEffects()
    {
        // Moves only the first effect's parent back by half the camera's z-flip control, and
        // scales the sparkle's position by it component by component. This step needs at least one
        // GemEffect child.
        Vector3 position = _collectEffects[0].transform.parent.position;
        _collectEffects[0].transform.parent.position = new Vector3(position.x, position.y, position.z - CameraRunnerScript.Instance.ControlForZFlip.z * 0.5f);
        _sparkleEffect.transform.position = Vector3.Scale(_sparkleEffect.transform.position, CameraRunnerScript.Instance.ControlForZFlip);
    }

    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        // The chosen name serves both as the gem's sprite name and as the color passed to each
        // effect.
        string gemColor = _gemColors[RandomGenerator.Instance.RangeInt(0, _gemColors.Length)];
        GetComponent<tk2dSprite>().SetSprite(gemColor);
        foreach (GemEffect gemEffect in _collectEffects)
        {
            gemEffect.SetGemColor(gemColor, gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<LocalPlayer>() != null && !_triggered)
        {
            _triggered = true;
            CollectGem(other);
        }
    }

    private void CollectGem(Collider2D other)
    {
        SoundManager.Instance.Play(other.GetComponent<LocalPlayer>().GetGem);
        CalculateGemAward();
        AwardGems();
        TrackAwardedGems();
        SocialMediaManager.Instance.CheckForGemCollectAchievement(_totalGemsCollected);
        ShowGemCollected();
    }

    private void CalculateGemAward()
    {
        // The Richy skin earns 2 per gem; every other skin earns 1.
        _gemAward = UnlockManager.Instance.CurrentPlayerSkin == Enums.PlayerSkinType.Richy ? 2 : 1;
    }

    private void AwardGems()
    {
        Interface.Instance.GemScore += _gemAward;
    }

    private void TrackAwardedGems()
    {
        Interface.Instance.GemCollectThisRun += _gemAward;
        // Reads the stored prefs value, adds the award and writes it back.
        _totalGemsCollected += _gemAward;
        if (LifetimeStatsManager.MyStats != null)
        {
            LifetimeStatsManager.MyStats.TotalGems += _gemAward;
        }
    }

    private void ShowGemCollected()
    {
        _sparkleEffect.GetComponent<Renderer>().enabled = false;
        foreach (GemEffect gemEffect in _collectEffects)
        {
            StartCoroutine(gemEffect.Explode());
        }
    }

}
