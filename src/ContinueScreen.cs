/*
 * Offers a rewarded-video continue against a countdown: each activation restarts the timer and a
 * looping scale tween on the button, and the result goes out through the static Continue event,
 * true when the video finished and false when it did not or the Cooldown seconds ran out.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class ContinueScreen : MonoBehaviour
{
    public static event Action<bool> Continue;
    [SerializeField]
    private Button RVButton;
    [SerializeField]
    private TextAdapter _scoreText;
    [SerializeField]
    private Image fillBack;
    [SerializeField]
    private Image fillFront;
    public float Cooldown = 4;
    float _startTime;

    void Start()
    {
        RVButton.onClick.AddListener(OnRvClicked);
    }
    public void Show(int score)
    {
        _scoreText.text = score.ToString("N0");
        gameObject.SetActive(true);
    }

    void AnimateRVButton()
    {
        RVButton.transform.localScale = Vector3.one;
        LeanTween.scale(RVButton.gameObject, new Vector3(.85f, 1.2f, 1), .5f)
            .setEase(LeanTweenType.easeInOutSine)
            .setLoopPingPong();
    }

    void OnEnable()
    {
        _startTime = Time.time;
        AnimateRVButton();
    }
    void OnDisable()
    {
        // Stops the ping-pong tween so it does not keep running while the screen is hidden.
        LeanTween.cancel(RVButton.gameObject);
    }

    public void OnRvClicked()
    {
        MonoSingleton<IronSourceManager>.instance.ShowRV(RVCompleted);
    }
    public void RVCompleted(bool completed)
    {
        if (completed)
            Continue.SafeInvoke(true);
        else
            GameOver();
    }
    void GameOver()
    {
        Continue.SafeInvoke(false);
    }

    private void Update()
    {
        // Fraction of Cooldown elapsed; with Cooldown 4 and one second gone, progress is 0.25, the
        // front fill 0.75 and the optional back fill 0.757.
        var progress = (Time.time - _startTime) / Cooldown;
        if (progress >= 1)
        {
            GameOver();
            return;
        }
        fillFront.fillAmount = 1f - progress;
        if (fillBack != null)
        {
            fillBack.fillAmount = fillFront.fillAmount + .007f;

        }
    }
}
