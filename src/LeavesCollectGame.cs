/*
 * Runs a game in which the player taps only leaves of the currently requested type. There are two
 * types, 0 and 1, shown by a yellow or red box, a background variant and a voice clip. A coroutine
 * spawns pairs of leaves on two DOTween paths at a fixed interval. A correct tap counts toward
 * _levelLeavesCount and sends the leaf to the box; a wrong tap destroys it. After enough correct
 * taps, the game ends if the task randomizer has no numbers left. Otherwise the other leaves are
 * killed and the next leaf-destroy callback sets a new task.
 */
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.UnityBridge;
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.Sound;
using UnityEngine;
using Random = UnityEngine.Random;
using SelbeRio.Visual;

public class LeavesCollectGame : CustomMainGameScript
{
    /// <summary>
    /// Number of correct taps needed to finish one task.
    /// </summary>
    [SerializeField] private int _levelLeavesCount = 5;

    [SerializeField] private AudioClip _goodFXClip;
    [SerializeField] private AudioClip _badFXClip;
    [SerializeField] private AudioClip _levelFinishClip;
    /// <summary>
    /// Indexed by leavesType, so entry 0 and entry 1 must match the two types.
    /// </summary>
    public AudioClip[] _clips;

    [SerializeField] private ParticleSystemCleaner _goodEffect;
    [SerializeField] private ParticleSystemCleaner _badEffect;
    [SerializeField] private ParticleSystemCleaner _particleSystem;

    [SerializeField] private DOTweenPath _path1;
    [SerializeField] private DOTweenPath _path2;

    [SerializeField] private ObjectSequence _background;

    [SerializeField] private GameObject _yellowBox;
    [SerializeField] private GameObject _redBox;

    [SerializeField] private Leaves _leavesPrefab;

    [SerializeField] private GameObject _relistenButton;

    [SerializeField] private float _spawnTime;
    [SerializeField] private float _spawnRepeatTime;
    [SerializeField] private float _leavesPathMoveDuration;

    private Randomizer _taskRandom;
    private Randomizer _leavesRandom;

    private GameObject _currentBox;

    private int _leavesCount;
    /// <summary>
    /// Set when a task is completed and consumed by the first OnLeavesDestroy callback after that.
    /// </summary>
    private bool _taskChanged;

    /// <summary>
    /// Entries are never removed; leaves destroyed since then compare equal to null under Unity's
    /// equality, and the loops below skip them.
    /// </summary>
    readonly List<Leaves> _spawnedLeaves = new List<Leaves>();
    private bool _isGameFinished;

    /// <summary>
    /// 0 selects the yellow box and 1 the red box.
    /// </summary>
    private int leavesType;

    private SoundManager _sManager;
    private List<SoundClip> _soundClips;

    private SoundClip _goodFXSoundClip;
    private SoundClip _badFXSoundClip;
    private SoundClip _levelFinishSoundClip;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundClip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundClip = _sManager.addSound(_badFXClip, "SFX");
        _levelFinishSoundClip = _sManager.addSound(_levelFinishClip, "SFX");

        _taskRandom = new Randomizer(min: 0, max: 1);
        _leavesRandom = new Randomizer(min: 0, max: 1, lastTaskRandom: true);
        _relistenButton.AddComponent<MouseEventSystem>().MouseEvent += ListenAskedLeaf;
        SetTask();
        
        StartCoroutine(SpawnLeavesCoroutine());
    }

    private void ListenAskedLeaf(GameObject target, MouseEventType type)
    {
        // Replays the request only on press, while the game is running, and when the clip is not
        // already playing.
        if (type == MouseEventType.MouseDown && !_isGameFinished && !_sManager.IsPlaying(_soundClips[leavesType]))
        {
            _soundClips[leavesType].Play();
        }
    }

    private IEnumerator SpawnLeavesCoroutine()
    {

        while (!_isGameFinished)
        {
            // Each round spawns two leaves: the first follows _path1 and the second follows
            // _path2.
            for (int i = 0; i < 2; i++)
            {
                Leaves leaves = Instantiate(_leavesPrefab);
                leaves.LeavesClick += OnLeavesClick;
                leaves.OnLeavesDestroy += OnLeavesDestroy;
                // About 65% of leaves take the task randomizer's last block, the same value
                // OnLeavesClick treats as correct; the rest come from _leavesRandom.
                leaves.Init(i == 0 ? _path1.wps.ToArray() : _path2.wps.ToArray(), _leavesPathMoveDuration, Random.value < 0.65f ? _taskRandom.randomRule.getLastBlock() : _leavesRandom.getRandom(false));
                _spawnedLeaves.Add(leaves);
            }
            // The loop checks _isGameFinished only after each wait, so one more round can start
            // after that wait if the flag is still clear.
            yield return new WaitForSeconds(_spawnRepeatTime);
        }
    }

    private void SetTask()
    {
        leavesType = _taskRandom.getRandom(false);

        _currentBox = leavesType == 0 ? _yellowBox : _redBox;

        // Both boxes are hidden before the current one is shown, so only one is visible after a
        // task change.
        _redBox.SetActive(false);
        _yellowBox.SetActive(false);

        _currentBox.SetActive(true);
        _background.setCurrentChildIndex(leavesType);
        _soundClips[leavesType].Play();
    }

    private void OnLeavesDestroy()
    {
        if (_taskChanged)
        {
            _taskChanged = false;
            _leavesCount = 0;
            // Resetting the count here, not on completion, means taps between completion and this
            // callback still add to the old count.
            SetTask();
        }
    }

    private void OnLeavesClick(LeavesType leavesType, Leaves leaves)
    {
        if (_isGameFinished) return;
        // The parameter leavesType shadows the field of the same name; correctness is judged
        // against the task randomizer's last block.
        if (leavesType == (LeavesType)_taskRandom.randomRule.getLastBlock())
        {
            Instantiate(_goodEffect, leaves.transform.position, transform.rotation);

            _leavesCount++;

            leaves.JumpToBox(_currentBox.transform);

            
            if (_leavesCount >= _levelLeavesCount)
            {
                _levelFinishSoundClip.Play();
                Instantiate(_particleSystem,Vector3.zero, transform.rotation);
                
                // Ends the game only when the task randomizer reports no numbers left; otherwise a
                // new task follows.
                if (!_taskRandom.randomRule.hasNumbersLeft())
                {
                    CancelInvoke();
                    _isGameFinished = true;
                    DestroySpawnedLeaves();
                    Debug.Log("END GAME GOOD!");
                    Die();
                    return;
                }

                _taskChanged = true;

                // The tapped leaf is left to finish its jump; SetTask waits for the next
                // OnLeavesDestroy callback.
                foreach (Leaves spawnedLeaf in _spawnedLeaves)
                {
                    if (spawnedLeaf != null && spawnedLeaf != leaves)
                    {
                        spawnedLeaf.Kill();
                    }
                }
            }
            else
            {
                _goodFXSoundClip.Play();
            }
        }
        else
        {
            _badFXSoundClip.Play();
            Instantiate(_badEffect, leaves.transform.position, transform.rotation);
            // A wrong leaf is destroyed immediately, so it cannot be tapped again.
            Destroy(leaves.gameObject);
        }
    }

    private void DestroySpawnedLeaves()
    {
        foreach (Leaves spawnedLeaf in _spawnedLeaves)
        {
            if (spawnedLeaf != null)
            {
                // Each surviving leaf is both killed and destroyed when the game finishes.
                spawnedLeaf.Kill();
                Destroy(spawnedLeaf.gameObject);
            }
        }
    }
}
