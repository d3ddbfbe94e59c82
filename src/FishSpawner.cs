/*
 * Sets up and advances levels. Start measures the camera's visible world rectangle, places corner
 * objects at its four corners, takes the starting level from GameManager.SavedLevel and starts a
 * level. Each new level resets the per-color counters, fades out the old fish over time, then
 * after a delay spawns colored fish, bad fish and rocks, from LevelData or a formula. Each match
 * lowers its color's counter, and the level advances once no color has more than one fish left.
 * Fish reported out of bounds are moved to the opposite edge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.Scripts.Logic;
using UnityEngine;

public class FishSpawner : MonoSingleton<FishSpawner>
{
    /// <summary>
    /// World-space rectangle of the camera view at z = 0. It is set in Start and used for the
    /// corners and edge wrapping.
    /// </summary>
    public Rect WorldBounds {get; private set;}
    [SerializeField] private Fish _fishPrefab;
    [SerializeField] private GameObject _rockPrefab;
    [SerializeField] private GameObject _cornerPrefab;
    /// <summary>
    /// The index in this array is the fish group. Its length sets how many counters StartNewLevel
    /// resets.
    /// </summary>
    [SerializeField] private Color[] _fishColors;
    [SerializeField] private Sprite _badFishSprite;
    [SerializeField] private LevelData[] levelsData;
    
    public event Action<int> LevelCompleted;
    public event Action<int, int> LevelChanged;
    public event Action<int> LevelProgression;
    
    /// <summary>
    /// Colliders of the rocks spawned this level, used to keep new rocks apart. It is replaced in
    /// GenerateLevel.
    /// </summary>
    private List<Collider2D> rocksColliders;

    private int _currentLevel = 1;
    public int CurrentLevel { get { return _currentLevel; } }

    /// <summary>
    /// Remaining fish per color group, keyed by color index. Bad fish are not counted.
    /// </summary>
    private readonly Dictionary<int, int> _fishCounter = new Dictionary<int, int>();

    protected override void InternalInit() {}
    
    private void Start()
    {
        GameLogic.CaughtFishMatch += OnCaughtFishMatch;

        Vector3 bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0));
        bottomLeft.z = 0;
        Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1));
        topRight.z = 0;

        WorldBounds = new Rect(bottomLeft, new Vector2(Mathf.Abs(topRight.x - bottomLeft.x), Mathf.Abs(topRight.y - bottomLeft.y)));

        _currentLevel = GameManager.SavedLevel;
        // A saved level of 0 is treated as level 1.
        if (_currentLevel == 0) _currentLevel = 1;

        CreateCorners();
        StartNewLevel();
    }

    private void CreateCorners()
    {
        var position = new Vector3(WorldBounds.left, WorldBounds.bottom, 0);
        CreateCorner(position);

        position = new Vector3(WorldBounds.left, WorldBounds.top, 0);
        CreateCorner(position);

        position = new Vector3(WorldBounds.right, WorldBounds.top, 0);
        CreateCorner(position);

        position = new Vector3(WorldBounds.right, WorldBounds.bottom, 0);
        CreateCorner(position);
    }

    private void CreateCorner(Vector3 pos)
    {
        var corner = Instantiate(_cornerPrefab, transform);
        corner.transform.position = pos;
    }

    private void OnCaughtFishMatch(Fish[] fish)
    {
        // A match of n fish merges into one host, so its group loses n - 1. Example: 5 red fish
        // and a match of 3 leaves 3.
        _fishCounter[fish[0].Group] -= fish.Length - 1;

        // When every counter is 1 or less, no color can form another pair, so the level advances.
        if (_fishCounter.Values.All(i => i <= 1))
        {
            IncreaseLevel();
            StartNewLevel();
        }
        // Reports the total colored fish left after this update. Right after an advance it is 0,
        // because StartNewLevel has already reset the counters.
        LevelProgression.SafeInvoke(_fishCounter.Values.Sum(), logIfNoCalls: true);
    }
    
    private void IncreaseLevel()
    {
        _currentLevel++;
    }
    
    public void StartNewLevel()
    {
        for (var i = 0; i < _fishColors.Length; i++)
        {
            // Creates or zeroes the key for every color, so SpawnFishInside can increment and
            // OnCaughtFishMatch can subtract.
            _fishCounter[i] = 0;
        }
        StartCoroutine(CleanFishCor());
    }

    private IEnumerator CleanFishCor()
    {
        //First check unbonused fish
        var fish = FindObjectsOfType<Fish>();
        // Rocks and bad fish all fade at once and are destroyed 3 seconds later.
        var unbonusedFish = fish.ToList().FindAll(c => c.isRock || c.Group == Fish.BadFishGroup);
        foreach (var f in unbonusedFish)
        {
            f.FadeOut();
            Destroy(f.gameObject,3);
        }
        
        // The other fish fade one per second. Corner-tagged objects, rocks and bad fish are left
        // to the pass above.
        foreach (var f in fish)
        {
            if(f == null) continue;
            if(f.CompareTag("Corner"))
                continue;
            if (f.isRock || f.Group == Fish.BadFishGroup)
                continue;
            
            yield return new WaitForSeconds(1);
            
            // Checked again after the wait, since the fish may have been destroyed during that
            // second.
            if(f == null) continue;

            f.FadeOut();
            Destroy(f.gameObject,3);
        }
        
        StartCoroutine(DelayedLevelGeneration());
    }

    private void ClearLevelFish()
    {
        
    }
    
    private void GenerateLevel()
    {
        // Reports the previous level as completed, even when this is the first generation of a
        // session. GameManager ignores values at or below the saved progress, e.g. starting at
        // saved level 4 reports 3, and 4 <= 4 is ignored.
        LevelCompleted.SafeInvoke(_currentLevel - 1, logIfNoCalls: true);
        
        int colors = 1;
        int maxFish = 1;
        int maxFishPerColor = 1;
        int badFish = 1;
        int rocks = 1;
        
        if (_currentLevel <= levelsData.Length)
        {
            // Configured levels are looked up by index level - 1. maxFish is only used by the
            // formula branch.
            LevelData data = levelsData[_currentLevel - 1];
            colors = data.NumberOfColors;
            maxFishPerColor = data.NumberOfFishPerGroup;
            badFish = data.NumberOfBlackFish;
            rocks = data.NumberOfRocks;
        }
        else
        {
            // Formula example for level 10 past the configured data: colors = min(4 + 2, 5) = 5,
            // maxFish = min(15 * 3 + 10, 40) = 40, per color = max(ceil(10 / 40), 5) = 5, bad fish
            // = 3, rocks = min(10 / 3, 3) = 3 with integer division. That gives 25 colored fish.
            colors = Mathf.Min(Mathf.FloorToInt((_currentLevel - 1) / 2f) + 2, 5);
            maxFish = Mathf.Min(((_currentLevel + colors) * 3) + _currentLevel, 40);
            maxFishPerColor = Mathf.Max(Mathf.CeilToInt((float) _currentLevel / maxFish), 5);
            badFish = Mathf.Min(_currentLevel, 3);
            rocks = Mathf.Min(_currentLevel/3,3);
        }

        for (int i = 0; i < colors; i++)
        {
            for (int j = 0; j < maxFishPerColor; j++)
            {
                SpawnFishInside(i);
            }
        }
        for (int i = 0; i < badFish; i++)
        {
            SpawnFishInside(Fish.BadFishGroup);
        }

        // A fresh list per level, so new rocks are only kept apart from this level's rocks.
        rocksColliders = new List<Collider2D>();        
        for (int i = 0; i < rocks; i++)
        {
            SpawnRockInside();
        }
        
    }

    private IEnumerator DelayedLevelGeneration()
    {
        var delaytime = 1.4f;
        // No delay when the current level equals GameManager.SavedLevel, as on the first level of
        // a session resumed from a saved level. Otherwise it waits 1.4 real-time seconds.
        if (_currentLevel == GameManager.SavedLevel)
        {
            delaytime = 0f;
        }

        yield return new WaitForSecondsRealtime(delaytime);
        GenerateLevel();
        // Passes the level number and the total colored fish just spawned.
        LevelChanged.SafeInvoke(_currentLevel, _fishCounter.Values.Sum(), logIfNoCalls: true);
    }
    
    protected override void InternalOnDestroy()
    {
        GameLogic.CaughtFishMatch -= OnCaughtFishMatch;
        // Clears every subscriber of these two events.
        LevelChanged = null;
        LevelCompleted = null;
    }

    private void SpawnRockInside()
	{
        var randomRockPosition = RandomRockPosition();
	    var rock = Instantiate(_rockPrefab, transform);
	    var collider = rock.GetComponent<Collider2D>();
        rock.transform.position = randomRockPosition;
        
        if (rocksColliders.Count > 0)
        {
            // Picks new random positions until this rock's bounds miss every earlier rock of the
            // level.
            while (rocksColliders.Any(c => c.bounds.Intersects(collider.bounds)))
            {
                rock.transform.position = RandomRockPosition();
            }
        }

        rocksColliders.Add(collider);

	}

    private Vector3 RandomRockPosition()
    {
        // Rocks land within 20–80% of the viewport width and 20–85% of its height.
        var viewObject = Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(0.2f,0.8f), UnityEngine.Random.Range(0.2f,0.85f), 0));
        viewObject.z = 0;
        return viewObject;
    }
    
    public void SpawnFishInside(int group)
    {
        var viewObject = Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, 0));
        var rand = UnityEngine.Random.value;
        // Half the fish start one viewport width left of the screen at a random height. The rest
        // start one viewport height below it at a random horizontal position.
        if (rand < 0.5f)
        {
            viewObject = Camera.main.ViewportToWorldPoint(new Vector3(-1, UnityEngine.Random.value, 0));
        }
        else
        {
            viewObject = Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.value, -1, 0));
        }

        viewObject.z = 0;
        
        var fish = Instantiate(_fishPrefab, transform);
        var sr = fish.GetComponent<SpriteRenderer>();
        fish.transform.position = viewObject;
        fish.OutOfBounds += OnOutOfBounds;

        if (group == Fish.BadFishGroup)
        {
            // Bad fish get their own sprite and no tint. Colored fish are tinted through their
            // material with the group's color.
            fish.Bind(group, _badFishSprite);
        }
        else
        {
            fish.Bind(group, null);
            sr.material.color = _fishColors[group];    
        }
        
        fish.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * 360f);

        // Only colored groups are counted, so bad fish never hold up level completion.
        if (group != Fish.BadFishGroup) _fishCounter[group]++;
    }

    private void OnOutOfBounds(Fish fish)
    {
        MoveFishToEdge(fish);
    }

    public void MoveFishToEdge(Fish fish)
    {
        var position = fish.transform.position;
        // Sides are checked in the order left, bottom, right, top, and only the first one crossed
        // is wrapped. Example: bounds x from -5 to 5, a fish at x = -5.2 with GetScaledForward().x
        // = -0.5 moves to 5 - (-0.5) = 5.5.
        if (position.x < WorldBounds.x)
        {
            position.x = WorldBounds.xMax - fish.GetScaledForward().x;
        }
        else if (position.y < WorldBounds.y)
        {
            position.y = WorldBounds.yMax - fish.GetScaledForward().y;
        }
        else if (position.x > WorldBounds.xMax)
        {            
            position.x = WorldBounds.xMin - fish.GetScaledForward().x;
        }
        else if (position.y > WorldBounds.yMax)
        {            
            position.y = WorldBounds.yMin - fish.GetScaledForward().y;
        } 
        fish.transform.position = position;
    }
}
