/*
 * Persistent UI singleton that shows the currency, handles sub-scene switching and the
 * back-to-lobby button, and detects the first tap that starts a game. On application start it
 * loads its own scene additively. LoadSubScene then loads a target scene additively and unloads
 * the others except this one. While gameStopped is set, Update turns the first tap or click
 * outside UI into a start and hides the lobby buttons; reloading the game scene sets the flag
 * again.
 */
using System;
using System.Collections;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Scripts.UI;
using Assets.Scripts.Utils;
using RSG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SharedUi : MonoSingleton<SharedUi>
{
    public bool ShowBackButtonInGame = true;

    [SerializeField] private TextAdapter _currencyText;
    [SerializeField, Range(0.1f, 5)] private float _currencyTweenTime = 1;
    [SerializeField] private Button _backToLobbyButton;

    private int _currentDisplayedCurrency;
    private Coroutine _animateCoroutine;
    [SerializeField] private Lobby lobby;
    private bool gameStopped = true;

    public void ReloadGameScene()
    {
        StartCoroutine(ReloadGameSceneInternal());
    }

    private IEnumerator ReloadGameSceneInternal()
    {
        // The load starts only after the unload finishes. The promise returned by LoadSubScene is
        // not awaited before the lobby buttons are shown.
        yield return SceneManager.UnloadSceneAsync(2);
        LoadSubScene(2);
        gameStopped = true;
        lobby.UpdateLobbyButtons(true);
    }

    public IPromise LoadSubScene(int sceneIndex)
    {
        return SceneUtil.EnsureScenesLoadAdditive(sceneIndex)
            .Then(() =>
            {
                StartCoroutine(SceneUtil.UnloadAllScenes(SceneConsts.SharedUi, sceneIndex));
                RefreshBackToLobbyButtonState(sceneIndex);
            });
    }

    private void Update()
    {
        if (!gameStopped)
            return;
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            gameStopped = false;
            lobby.UpdateLobbyButtons(false);
        }
    }

    private void OnClickedBackToLobby()
    {
        LoadSubScene(0);
    }

    protected override void InternalInit()
    {
        UpdateCurrency(false);
        
        _backToLobbyButton.onClick.AddListener(OnClickedBackToLobby);
    }

    protected override void InternalOnDestroy()
    {
    }

    [RuntimeInitializeOnLoadMethod]
    private static void RunOnApplicationStart()
    {
        SceneUtil.EnsureScenesLoadAdditive(SceneConsts.SharedUi)
            .Done(() => RefreshBackToLobbyButtonState());
    }

    private static void RefreshBackToLobbyButtonState(int? index = null)
    {
        int activeIndex = index ?? SceneManager.GetActiveScene().buildIndex;
        // Hidden in scene 0, and also in scene 2 unless ShowBackButtonInGame is set; index 1, for
        // example, always shows it. This needs the singleton instance to exist.
        instance._backToLobbyButton.gameObject.SetActive(activeIndex != 0 && (instance.ShowBackButtonInGame || activeIndex != 2));
    }

    public void UpdateCurrency(bool animate = false)
    {
        TryStopRunningCoroutine();
        
        PlayerProgressData playerProgress = PlayerProgression.GetPlayerProgress(true);

        if (!animate)
        {
            SetCurrencyText(playerProgress.Currency);
        }
        else
        {
            // Tweens from the value currently shown to the saved total. Because SetCurrencyText
            // updates _currentDisplayedCurrency at each step, an interrupted tween restarts from
            // where it stopped, for example at 120 on the way from 100 to 150.
            _animateCoroutine = StartCoroutine(AnimateCurrencyValue(playerProgress));    
        }
    }

    private void TryStopRunningCoroutine()
    {
        if (_animateCoroutine == null)
            return;
        
        StopCoroutine(_animateCoroutine);
        _animateCoroutine = null;
    }
    
    private void SetCurrencyText(int progress)
    {
        _currentDisplayedCurrency = progress;
        _currencyText.text = progress.ToString("N0");
    }

    private IEnumerator AnimateCurrencyValue(PlayerProgressData progress)
    {
        yield return FastTween.Tween(_currentDisplayedCurrency, progress.Currency, _currencyTweenTime, SetCurrencyText);
    }
}
