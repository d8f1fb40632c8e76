/*
 * Builds a scrolling run level and reacts to the character's events. CreateRoad lays out road
 * tiles and a chain of obstacles on random lanes, places the apple past the last obstacle, and
 * hands it to the character through Init. It then slides the whole road holder left with one
 * linear tween; the character only changes lanes, so the scrolling is what makes it look like it
 * runs. Hit and apple events stop that tween and play sounds and effects. Die is called only after
 * the finish particle effect reports it is done.
 */
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.UnityBridge;
using UnityEngine;
using SelbeRio.Visual;

public class HedgehogRunGame : CustomMainGameScript
{
    /// <summary>
    /// Highest tile index; the build loop uses &lt;=, so a value of 20 places 21 tiles.
    /// </summary>
    [SerializeField] private int _roadLength = 20;
    /// <summary>
    /// Used as the duration in seconds of the scroll tween, so a larger value makes the road move
    /// more slowly.
    /// </summary>
    [SerializeField] private float _moveSpeed = 50;

    [SerializeField] private AudioClip _sideClickClip;
    [SerializeField] private AudioClip _badFXClip;
    [SerializeField] private AudioClip _levelFinishClip;

    [SerializeField] private ParticleSystemCleaner _finishEffect;
    [SerializeField] private ParticleSystemCleaner _hitEffect;
    [SerializeField] private ParticleSystemCleaner _explodeEffect;
    [SerializeField] private ObjectSequence _obstaclePrefab;

    [SerializeField] private float _obstacleMinDistance;
    [SerializeField] private float _obstacleMaxDistance;
    
    [SerializeField] private float _obstacleMaxSpawnPosition = 300;

    [SerializeField] private GameObject _startLayer;
    [SerializeField] private GameObject _applePrefab;
    [SerializeField] private GameObject[] _roads;
    [SerializeField] private Hedgehog _hedgehog;
    

    /// <summary>
    /// Spacing between consecutive road tiles along x.
    /// </summary>
    private readonly float _roadSpawnOffset = 19.16f;
    
    private SoundManager _sManager;
    private SoundClip _badFXSoundClip;
    private SoundClip _sideClickSoundClip;
    private SoundClip _levelFinishSoundClip;

    private Tween _mapTween;

    /// <summary>
    /// Each new obstacle is placed relative to this one, and the apple is placed relative to the
    /// final one.
    /// </summary>
    private Transform _lastSpawnedObstacle;

    private void Start()
    {
        // Reset first so clips are registered with a fresh manager.
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _badFXSoundClip = _sManager.addSound(_badFXClip, "SFX");
        _sideClickSoundClip = _sManager.addSound(_sideClickClip, "SFX");
        _levelFinishSoundClip = _sManager.addSound(_levelFinishClip, "SFX");
        
        _hedgehog.HedgehogHit += HedgehogHit;
        _hedgehog.HedgehogAppleCollect += HedgehogCollectedApple;
        _hedgehog.HedgehogAppleFound += HedgehogAppleFound;
        _hedgehog.SideClick += HedgehogSideClick;
        
        // Subscriptions happen before CreateRoad, which calls Init on the character.
        CreateRoad();
    }

    private void HedgehogSideClick()
    {
        _sManager.CleanUp();
        _sideClickSoundClip.Play();
    }

    private void HedgehogAppleFound()
    {
        // The apple is a child of the road holder, so stopping the scroll keeps the apple where
        // the character's tween is heading.
        _mapTween?.Kill();
    }

    private void HedgehogCollectedApple()
    {
        Debug.Log("GAME DONE!");
        _levelFinishSoundClip.Play();
        // The level ends only when the finish effect reports completion through EffectComplete.
        Instantiate(_finishEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += EffectComplete;
    }

    private void EffectComplete(ParticleSystemEvent target)
    {
        Die();
    }

    private void HedgehogHit(Transform obstacle)
    {
        _badFXSoundClip.Play();
        Instantiate(_hitEffect, _hedgehog.transform.position, Quaternion.identity);
        Instantiate(_explodeEffect, obstacle.position, Quaternion.identity);
        // Stops the scroll; the scene reload itself is scheduled by the character.
        _mapTween.Kill();
    }

    private void CreateRoad()
    {
        GameObject roadHolder = new GameObject("Road");
        // The start layer is re-parented so it scrolls together with the road.
        _startLayer.transform.SetParent(roadHolder.transform);

        int roadIndex = 0;
        for (int i = 0; i <= _roadLength; i++)
        {
            // Cycles through the prefabs; with three of them, tiles use indices 0, 1, 2, 0, 1 and
            // so on.
            GameObject road = Instantiate(_roads[roadIndex], roadHolder.transform);
            road.name = $"road_{i}";
            // Example: tile 2 sits at x 38.32.
            road.transform.localPosition = new Vector3(i * _roadSpawnOffset, 0, 0);

            roadIndex++;
            if (roadIndex >= _roads.Length)
            {
                roadIndex = 0;
            }
        }

        float[] heights = {3.75f, 0, -3.75f};

        var obstacleRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(_obstaclePrefab.children, linear: false);
        var heightRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(heights, linear: false);

        GameObject obstacleHolder = new GameObject("Obstacles");
        obstacleHolder.transform.SetParent(roadHolder.transform);
        
        Vector3 spawnPosition;

        // A do-while always spawns at least one obstacle and stops after the first one placed
        // beyond _obstacleMaxSpawnPosition. Positions are read back as localPosition, which equals
        // world position here because both holders are still at the origin during the build.
        do
        {
            float height = heights[heightRandom.getRandom(false)];
            float distance = UnityEngine.Random.Range(_obstacleMinDistance, _obstacleMaxDistance);
            // The first obstacle has no predecessor, so its x is just the random distance.
            spawnPosition = new Vector3(_lastSpawnedObstacle ? _lastSpawnedObstacle.localPosition.x + distance : distance, height, 0);
            
            var obstacle = Instantiate(_obstaclePrefab, spawnPosition, Quaternion.identity);
            _lastSpawnedObstacle = obstacle.transform;
            // Chooses which child variant of the obstacle sequence is shown.
            int index = obstacleRandom.getRandom(false);
            
            obstacle.setCurrentChildIndex(index);

            obstacle.transform.SetParent(obstacleHolder.transform);
        }
        while (spawnPosition.x <= _obstacleMaxSpawnPosition);

        // The apple goes twice the maximum obstacle gap past the last obstacle, on a random lane
        // height.
        GameObject apple = Instantiate(_applePrefab, new Vector3(
            _lastSpawnedObstacle.localPosition.x + _obstacleMaxDistance * 2,
            heights[heightRandom.getRandom(false)]), Quaternion.identity);
        
        apple.transform.SetParent(roadHolder.transform);

        _hedgehog.Init(apple.transform);

        // Moves the holder to x -380 over _moveSpeed seconds.
        _mapTween = roadHolder.transform.DOMoveX(-380, _moveSpeed).SetEase(Ease.Linear);
    }
}
