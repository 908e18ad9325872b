/*
 * Sets the end-of-challenge title and message from ReplayPlayer's result. On a win that qualified
 * for a reward, it also pays out gems. The reward needs both Top100 and a positive RewardAmount.
 * When paid, the gems are added to Interface's total and the challenge is recorded as rewarded
 * through ReplayPlayer, and this happens once per popup, since Start runs once.
 */
using UnityEngine;

public class UIChallengeWinPopup : UIPopup
{
    #region Exposed Fields
    [SerializeField]
    private UILabel _titleLabel;

    [SerializeField]
    private UILabel _messageLabel;
    #endregion

    #region  Unity Callbacks
    private void Start()
    {
        if (ReplayPlayer.Instance.BeatChallenge)
        {
            _titleLabel.text = Language.Get(Enums.TextKeys.CHALLENGE_END_WIN_TITLE.ToString());
            if (ReplayPlayer.Instance.Top100 && ReplayPlayer.Instance.RewardAmount > 0)
            {
                // The localized message is expected to contain a placeholder that string.Format
                // fills with the reward amount.
                _messageLabel.text = string.Format(Language.Get(Enums.TextKeys.CHALLENGE_END_WIN_TOP_MESSAGE.ToString()),ReplayPlayer.Instance.RewardAmount);
                Debug.Log("Awarding " + ReplayPlayer.Instance.RewardAmount);
                Interface.Instance.GemScore += ReplayPlayer.Instance.RewardAmount;
                ReplayPlayer.Instance.AddChallengeToRewarded();
            }
            else
            {
                _messageLabel.text = Language.Get(Enums.TextKeys.CHALLENGE_END_WIN_MESSAGE.ToString());
            }
        }
        else
        {
            _titleLabel.text = Language.Get(Enums.TextKeys.CHALLENGE_END_LOSE_TITLE.ToString());
            _messageLabel.text = Language.Get(Enums.TextKeys.CHALLENGE_END_LOSE_MESSAGE.ToString());
        }
    }
    #endregion
}
