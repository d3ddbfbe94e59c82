/*
 * Shows a floating label in one of two modes chosen by blinkType. In Fish mode it listens to
 * GameLogic's match and clear events, tracks the fish on screen and blinks the score through the
 * colour list; in LevelUp mode it listens to FishSpawner's LevelCompleted and plays an optional
 * animation with the new level. Setting enabled turns Update on while a label shows, and TurnOff
 * hides the text, disables the component and drops the target.
 */
using System.Collections;
using System.Linq;
using Assets.Game.Scripts.Logic;
using Assets.Scripts.UI;
using UnityEngine;

public class ScoreGainIndicator : MonoBehaviour
{
    [SerializeField]
    private float _blinkDuration = 0.2f;
    [SerializeField]
    private int _blinkAmount = 6;
    [SerializeField]
    private Color[] _blinkColors = new Color[] { Color.white, Color.yellow };
    [SerializeField]
    private Vector3 _followDelta = new Vector3(0, 20);
    [SerializeField]
    private TextAdapter _text;
    [SerializeField]
    private BlinkType blinkType;
    [SerializeField]
    private new Animation animation;

    private Transform _followTarget;

    void Awake()
    {
        // Kept off so the clip only runs once a level-up starts it.
        if (animation != null)
            animation.enabled = false;
    }
    void Start()
    {
        TurnOff();

        if (blinkType == BlinkType.Fish)
        {
            GameLogic.CaughtFishMatch += OnCaughtFishMatch;
            GameLogic.FishCleared += OnFishCleared;
        }
        if (blinkType == BlinkType.LevelUp)
        {
            MonoSingleton<FishSpawner>.instance.LevelCompleted += OnLevelUp;
        }
    }
    void OnDestroy()
    {
        if (blinkType == BlinkType.Fish)
        {
            GameLogic.CaughtFishMatch -= OnCaughtFishMatch;
            GameLogic.FishCleared -= OnFishCleared;
        }
        // The spawner may already be gone during teardown, so its event is only unsubscribed while
        // it exists.
        if (MonoSingleton<FishSpawner>.instance == null)
            return;
        if (blinkType == BlinkType.LevelUp)
        {
            MonoSingleton<FishSpawner>.instance.LevelCompleted -= OnLevelUp;
        }
    }

    void OnCaughtFishMatch(Fish[] fish)
    {
        // The label anchors to the largest fish of the match.
        var maxSizeFish = fish.OrderByDescending(f => f.Size).First();
        int scoreGain = ScoreLogic.GetScoreFromMatch(fish.Length);
        _followTarget = maxSizeFish.transform;
        // A new gain cancels the running blink so the label restarts with the new number.
        StopAllCoroutines();
        StartCoroutine(DisplayScore(scoreGain));
        enabled = true;
    }

    void OnFishCleared(Fish fish)
    {
        int scoreGain = ScoreLogic.GetScoreFromClearedFish(fish.Size);
        _followTarget = fish.transform;
        StopAllCoroutines();
        StartCoroutine(DisplayScore(scoreGain));
        enabled = true;
    }

    void OnLevelUp(int level)
    {
        enabled = true;
        // Shows the next level number, so a reported level 3 reads Level 4.
        level++;
        StartCoroutine(DisplayScore(level));
        _followTarget = null;
    }

    void Update()
    {
        if (blinkType == BlinkType.LevelUp)
            return;

        // A destroyed target compares equal to null in Unity, which hides the label.
        if (_followTarget == null)
        {
            TurnOff();
            return;
        }

        transform.position = Camera.main.WorldToScreenPoint(_followTarget.position) + _followDelta;
    }

    void TurnOff()
    {
        _text.gameObject.SetActive(false);
        enabled = false;
        _followTarget = null;
    }

    IEnumerator DisplayScore(int score)
    {
        _text.gameObject.SetActive(true);

        if (blinkType == BlinkType.Fish)
        {
            _text.text = score.ToString("N0");


            for (int blinkIndex = 0; blinkIndex < _blinkAmount; blinkIndex++)
            {
                // Colours cycle by index: with the defaults, six blinks alternate white and yellow
                // for 1.2 seconds in total.
                _text.color = _blinkColors[blinkIndex % _blinkColors.Length];

                yield return new WaitForSeconds(_blinkDuration);
            }
        }
        if (blinkType == BlinkType.LevelUp)
        {
            _text.text = "Level " + score.ToString("N0");
            if (animation != null)
            {
                animation.enabled = true;
                animation.Play();
                
                yield return new WaitForSeconds(animation.clip.length);
                _text.gameObject.SetActive(false);
            }
        }
        _text.gameObject.SetActive(false);
        TurnOff();
    }

    enum BlinkType
    {
        Fish,
        LevelUp
    }
}
