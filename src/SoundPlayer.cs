/*
 * Plays a sound for each GameLogic catch outcome, subscribing in Awake and unsubscribing in
 * OnDestroy.
 */
using Assets.Game.Scripts.Logic;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioSource mergeAS, fishClearedAS, mismatchAS, badFishAS;
    [SerializeField]
    private float pitchIncrement = 0.12f;
    private void Start()
    {
    }
    private void Awake()
    {
        GameLogic.FishCleared += OnFishCleared;
        GameLogic.CaughtFishMatch += OnFishMerge;
        GameLogic.CaughtBadFish += OnBadFish;
        GameLogic.CaughtIncompatibleFish += OnMismatch;
        MonoSingleton<FishSpawner>.instance.LevelCompleted += OnLevelUp;
    }
    private void OnFishCleared(Fish fish)
    {
        fishClearedAS.Play();
        // Each clear raises the pitch of the next one by pitchIncrement, so after a reset to 1 the
        // third clear plays at 1.24; OnLevelUp puts it back to 1.
        fishClearedAS.pitch += pitchIncrement;
    }
    private void OnFishMerge(Fish[] fish)
    {
        // Larger matches sound higher: three fish give 0.8 + 0.75 = 1.55.
        mergeAS.pitch = 0.8f + fish.Length / 4f;
        mergeAS.Play();
    }
    private void OnBadFish()
    {
        badFishAS.Play();
    }
    private void OnMismatch()
    {
        mismatchAS.Play();
    }
    private void OnLevelUp(int level)
    {
        fishClearedAS.pitch = 1f;
    }
    private void OnDestroy()
    {
        GameLogic.FishCleared -= OnFishCleared;
        GameLogic.CaughtFishMatch -= OnFishMerge;
        GameLogic.CaughtBadFish -= OnBadFish;
        GameLogic.CaughtIncompatibleFish -= OnMismatch;

        // The spawner may already be destroyed at teardown.
        if (MonoSingleton<FishSpawner>.instance != null)
            MonoSingleton<FishSpawner>.instance.LevelCompleted -= OnLevelUp;
    }
}
