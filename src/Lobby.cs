/*
 * Lobby screen: shows the high score, makes sure the default collectible is owned, and counts down
 * until the next bonus can be claimed. RefreshClaimBonusButtonStatus either marks the bonus ready
 * or disables the button and starts a Timer. The timer's tick callback updates the text, and its
 * completion disposes the timer and enables the button. Claiming restarts this cycle. The play and
 * collection buttons switch sub-scenes through SharedUi.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Engine;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Core.HyperEngine.Scripts.UnityObjects.Utils;
using Assets.Scripts.UI;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

public class Lobby : MonoBehaviour
{
    [SerializeField] private TextAdapter _highScoreText;
    
    [SerializeField] private TextAdapter _bonusTimeText;
    [SerializeField] private Button _claimBonusButton;

    [SerializeField] private Animator animator;
    
    private Timer _timer;

    private void Start()
    {
        PlayerProgressData playerProgress = PlayerProgression.GetPlayerProgress(true);
        // The first sprite in the collectibles folder is passed as the default, so the folder must
        // not be empty.
        playerProgress.EnsureHasDefaultCollectible(CollectibleUtils.GetDefaultCollectible().name);
        _highScoreText.text = playerProgress.HighScore.ToString("N0");
        _claimBonusButton.onClick.AddListener(OnClickedClaimBonus);
        
        RefreshClaimBonusButtonStatus();
    }

    public void UpdateLobbyButtons(bool show)
    {
        if (show)
        {
            animator.SetTrigger("Show");
        }
        else
        {
            animator.SetTrigger("Hide");
        }

        // Refreshed here because a finished game may have raised the high score since Start.
        _highScoreText.text = PlayerProgression.GetPlayerProgress(true).HighScore.ToString("N0");
    }

    private void RefreshClaimBonusButtonStatus()
    {
        DateTime nextBonusTime = BonusManager.GetNextBonusTime();
        TimeSpan timeUntilNextBonus = nextBonusTime - DateTime.Now;
        
        if (timeUntilNextBonus.TotalSeconds <= 0)
        {
            SetBonusReady();
            return;
        }
        
        _claimBonusButton.interactable = false;
        // Seconds are rounded up, so 12.3 seconds left becomes a 13-second countdown and the
        // button does not enable before the bonus time.
        _timer = new Timer(Mathf.CeilToInt((float)timeUntilNextBonus.TotalSeconds), OnBonusTickCallback, true, OnCompleteBonusTimerCallback);
    }

    private void OnClickedClaimBonus()
    {
        if (!BonusManager.TryClaimBonus())
        {
            Debug.LogWarning($"Tried to claim bonus, but bonus manager rejected our request.");
            return;
        }
        
        SharedUi.instance.UpdateCurrency(true);
        
        RefreshClaimBonusButtonStatus();
    }

    private void SetBonusReady()
    {
        _claimBonusButton.interactable = true;
        _bonusTimeText.text = "READY!";
    }

    private void OnDestroy()
    {
        _timer?.Dispose();
    }

    private void OnCompleteBonusTimerCallback()
    {
        _timer.Dispose();
        _timer = null;
        
        SetBonusReady();
    }

    private void OnBonusTickCallback(int remainingSeconds)
    {
        _bonusTimeText.text = TimeSpanUtil.GetFormattedTime(TimeSpanUtil.AsTimeSpanFromSeconds(remainingSeconds));
    }

    public void OnClickedPlay()
    {
        SharedUi.instance.LoadSubScene(2);
    }

    public void OnClickedCollection()
    {
        SharedUi.instance.LoadSubScene(1);
    }
}
