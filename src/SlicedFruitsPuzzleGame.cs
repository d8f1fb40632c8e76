/*
 * Runs a matching puzzle: a left fruit half is shown, and the player taps the right half of the
 * same fruit. Each round CreatePuzzle shows the whole fruit for two seconds, then reveals the left
 * half and shuffles the right halves. It puts the matching variant on one random slot and fills
 * the rest from a second randomizer after addBlock is given the matching index. A correct tap
 * slides that half to its partner position and plays an effect. When the effect finishes,
 * EffectComplete counts the round and then either ends the game or fades everything out and builds
 * the next puzzle. A wrong tap hides the tapped half.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.UnityBridge;
using UnityEngine;
using SelbeRio.Visual;
using Random = UnityEngine.Random;

public class SlicedFruitsPuzzleGame : CustomMainGameScript
{
    [SerializeField] private AudioClip _goodFXClip;
    [SerializeField] private AudioClip _badFXClip;
    [SerializeField] private AudioClip _levelFinishClip;

    [SerializeField] private ParticleSystemCleaner _goodEffect;
    [SerializeField] private ParticleSystemCleaner _badEffect;
    [SerializeField] private ParticleSystemCleaner _fullEffect;

    /// <summary>
    /// Indexed by the clicked fruit's child index, so it needs one entry per fruit variant.
    /// </summary>
    [SerializeField] private Transform[] _fruitsSecondParts;
    [SerializeField] private ObjectSequence[] _rightSlicedFruits;
    [SerializeField] private ObjectSequence _leftSlicedFruit;
    [SerializeField] private ObjectSequence _fullFruitPrefab;
    [SerializeField] private int _toAsk;
    /// <summary>
    /// Number of rounds completed, compared with _toAsk.
    /// </summary>
    [SerializeField, ReadOnly] private int _asked;

    private Randomizer _fruitRandom;
    private Randomizer _otherFruitsRandom;

    private SoundManager _sManager;
    private SoundClip _goodFXSoundClip;
    private SoundClip _badFXSoundClip;
    private SoundClip _levelFinishSoundClip;

    /// <summary>
    /// Cleared on a correct tap so further taps do nothing until the next puzzle finishes building.
    /// </summary>
    private bool _canClick = true;

    /// <summary>
    /// Slot positions are captured once; after each shuffle, slot i goes to whichever sequence now
    /// sits at index i, which also brings back a half that slid away last round.
    /// </summary>
    private Vector3[] _fruitPositions;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundClip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundClip = _sManager.addSound(_badFXClip, "SFX");
        _levelFinishSoundClip = _sManager.addSound(_levelFinishClip, "SFX");
        
        _fruitRandom = new Randomizer(_leftSlicedFruit.children);
        _fruitPositions = new Vector3[_rightSlicedFruits.Length];

        for (int i = 0; i < _fruitPositions.Length; i++)
        {
            _fruitPositions[i] = _rightSlicedFruits[i].transform.position;
        }
        
        StartCoroutine(CreatePuzzle());
    }

    private IEnumerator CreatePuzzle()
    {
        _leftSlicedFruit.gameObject.SetActive(false);
        _leftSlicedFruit.setCurrentChildIndex(_fruitRandom.getRandom(false));
        // Alpha is reset to 1 at once because DisapearCoroutine faded the left half out at the end
        // of the previous round.
        _leftSlicedFruit.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0);

        var fruit = Instantiate(_fullFruitPrefab);
        fruit.transform.DOScale(1, 0.5f).From(0).SetEase(Ease.OutBack);
        // The preview shows the same fruit index just chosen for the left half.
        fruit.setCurrentChildIndex(_fruitRandom.randomRule.getLastBlock());
        
        yield return new WaitForSeconds(2);
        
        Instantiate(_goodEffect, fruit.transform.position, transform.rotation);
        
        Destroy(fruit.gameObject);
        _leftSlicedFruit.gameObject.SetActive(true);
        // Shuffling the array changes which sequence is assigned to which slot position below.
        ArrayUtils.randomize(ref _rightSlicedFruits);
        
        var goodFruitRandom = new Randomizer(_rightSlicedFruits, false);
        
        
        _rightSlicedFruits[goodFruitRandom.getRandom(false)].setCurrentChildIndex(_fruitRandom.randomRule.getLastBlock());
            
        _otherFruitsRandom = new Randomizer(_leftSlicedFruit.children);
        // The matching index is registered with addBlock before the other slots draw from this
        // randomizer.
        _otherFruitsRandom.randomRule.addBlock(_fruitRandom.randomRule.getLastBlock());

        for (int i = 0; i < _rightSlicedFruits.Length; i++)
        {
            var sliceFruit = _rightSlicedFruits[i];
            sliceFruit.transform.position = _fruitPositions[i];
            sliceFruit.gameObject.SetActive(true);

            // The slot chosen for the correct half keeps the variant set above.
            if (i != goodFruitRandom.randomRule.getLastBlock())
            {
                sliceFruit.setCurrentChildIndex(_otherFruitsRandom.getRandom(false));
            }
            
            var mouseEvents = sliceFruit.CurrentChild.GetOrAddComponent<MouseEventSystem>();
            // The component persists between rounds, so removing the handler before adding it
            // keeps exactly one subscription.
            mouseEvents.MouseEvent -= SlicedFruitClick;
            mouseEvents.MouseEvent += SlicedFruitClick;
            sliceFruit.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).From(0);
            // Yielding once per slot makes the halves appear over consecutive frames.
            yield return null;
        }

        yield return null;
        _canClick = true;
    }

    private void SlicedFruitClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && _canClick)
        {
            // The handler sits on the child sprite, so the parent holds the ObjectSequence whose
            // index identifies the fruit.
            var fruit = target.transform.parent;
            int type1 = (int)(fruit.GetComponent<ObjectSequence>().CurrentChildIndex);
            int type2 = (int)_leftSlicedFruit.CurrentChildIndex;

            if (type1 == type2)
            {
                _canClick = false;
                Debug.Log("GOOD!");
                _goodFXSoundClip.Play();
                Instantiate(_goodEffect, fruit.transform.position, transform.rotation);

                // The finish sound and the full effect start only after the half has reached its
                // partner.
                fruit.DOMove(_fruitsSecondParts[type1].position, 0.5f).SetEase(Ease.OutExpo).OnComplete(() =>
                {
                    _levelFinishSoundClip.Play();
                    Instantiate(_fullEffect, Vector3.zero, transform.rotation).ParticleSystemDone += EffectComplete;
                });
            }
            else
            {
                _badFXSoundClip.Play();
                Instantiate(_badEffect, target.transform.position, transform.rotation);
                // Hidden until the next CreatePuzzle re-enables every slot.
                fruit.gameObject.SetActive(false);
                Debug.Log("BAD!");
            }
        }
    }

    private void EffectComplete(ParticleSystemEvent target)
    {
        _asked++;
        
        // Example with _toAsk 3: the third completed effect calls Die instead of starting another
        // round.
        if (_asked >= _toAsk)
        {
            Debug.Log("END GAME GOOD!");
            Die();
            return;
        }

        StartCoroutine(DisapearCoroutine());
    }

    private IEnumerator DisapearCoroutine()
    {
        // The right halves fade without being awaited; waiting on the left half's equal 0.5 second
        // fade covers them.
        foreach (var fruit in _rightSlicedFruits)
        {
            fruit.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        }
        
        yield return _leftSlicedFruit.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).WaitForCompletion();
        
        yield return null;
        
        // A new coroutine rebuilds the puzzle, and _canClick is set true again only at its end.
        StartCoroutine(CreatePuzzle());
    }
}
