/*
 * Mirrors FishSpawner's level events: LevelChanged sets the current and next level labels, stores
 * the requirement and empties the bar, and LevelProgression passes a status that redraws the bar.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class LevelIndicator : MonoSingleton<LevelIndicator>
{
    [SerializeField]
    private TextAdapter _levelText;
    [SerializeField]
    private TextAdapter _nextLevelText;
    [SerializeField]
    private Image progressBar;

    private int requirement, currentStatus;
    protected override void InternalInit()
    {
        MonoSingleton<FishSpawner>.instance.LevelChanged += LevelChanged;
        MonoSingleton<FishSpawner>.instance.LevelProgression += LevelProgressed;
    }

    private void LevelChanged(int level, int req)
    {
        _levelText.text = level.ToString();
        _nextLevelText.text = (level + 1).ToString();
        requirement = req;
        ResetProgressBar();
    }
    private void LevelProgressed(int status)
    {
        currentStatus = status;
        UpdateProgressBar();
    }
    void UpdateProgressBar()
    {
        // The fill rises as status falls: with requirement 10 and status 4 the bar is 0.6, full at
        // status 0 and empty when status equals the requirement.
        progressBar.fillAmount = (requirement - (float)currentStatus) / requirement;
    }
    void ResetProgressBar()
    {
        progressBar.fillAmount = 0;
    }
    protected override void InternalOnDestroy()
    {

    }
}
