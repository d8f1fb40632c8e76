/*
 * Runs a fruit-juice matching round: it scatters fruit objects over spawn points, plays a voice
 * clip naming the wanted fruit or fruit pair, and fills a juice sprite each time a wanted fruit is
 * clicked. Start registers the sounds and the fade screen, then spawns the first single-fruit
 * round. OnFruitClick grows the juice, and once it is full a particle effect calls EffectComplete
 * when it ends. EffectComplete either ends the game with Die or starts a fade, and OnFade spawns
 * the next round while the screen is covered and re-enables clicks when it clears. _canClick, the
 * wanted-index lists and the round counters are shared by all of these callbacks.
 */
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FruitJuiceGame : CustomMainGameScript
{
    /** PRIVATE VARIABLES **/

    [SerializeField]
    private int _singleFruitsToAsk = 3;
    [SerializeField]
    private int _mixedFruitsToAsk = 1;

    /// <summary>
    /// Voice prompts are looked up by clip name, so a clip's name must equal a fruit child's name,
    /// or read "A and B" for a pair.
    /// </summary>
    [SerializeField]
    private AudioClip[] _fruitClips;
    /// <summary>
    /// Holds the blend colors, used once two different wanted fruits have been clicked in a mixed
    /// round.
    /// </summary>
    [SerializeField]
    private List<MixedColorDefinition> _colorsDefinition;

    //AUDIO Clips
    [SerializeField]
    private AudioClip _goodFXClip;
    [SerializeField]
    private AudioClip _badFXClip;
    [SerializeField]
    private AudioClip _levelFinishClip;

    [SerializeField]
    private ParticleSystemCleaner _goodEffect;
    [SerializeField]
    private ParticleSystemCleaner _badEffect;
    [SerializeField]
    private ParticleSystemCleaner _fullEffect;

    [SerializeField]
    private ObjectSequence _fruitPrefab;
    [SerializeField]
    private ObjectSequence _fruitFXSequencePrefab;

    [SerializeField]
    private GameObject _relistenButton;

    [SerializeField]
    private Transform _juice;

    [SerializeField]
    private Transform[] _points;
    /// <summary>
    /// This height is added to the juice's local Y scale for each correct fruit. Starting from 0,
    /// six clicks give 0.90, which passes the 0.85 full check, while five give only 0.75.
    /// </summary>
    [SerializeField]
    private float _juiceFillAmount = 0.15f;

    /// <summary>
    /// These three randomizers persist across rounds, unlike the per-round randomizers built in the
    /// spawn methods.
    /// </summary>
    private Randomizer _goodFruitRandom;
    private Randomizer _firstGoodMixedFruitRandom;
    private Randomizer _secondGoodMixedFruitRandom;
    /// <summary>
    /// Holds the fruit indexes wanted this round: one in single rounds, two in mixed ones.
    /// </summary>
    private List<int> _selectedGoodFruitIndexes = new List<int>();
    /// <summary>
    /// Records, in click order, the distinct wanted indexes clicked so far in a mixed round, paired
    /// with the clicked objects in _clickedFruits.
    /// </summary>
    private List<int> _clickedFruitsIndexes = new List<int>();
    private List<GameObject> _clickedFruits = new List<GameObject>();
    private List<GameObject> _spawnedFruits = new List<GameObject>();
    private bool _juiceColorChanged = false;

    private int _askedFruitsSingle = 0;
    private int _askedFruitsMixed = 0;

    /// <summary>
    /// Cleared while a correct-fruit tween runs and while a fade is in progress, so clicks cannot
    /// overlap an animation.
    /// </summary>
    private bool _canClick = true;

    private FadeScreen _fadeScreen;

    private SoundManager _sManager;

    private SoundClip _goodFXSoundClip;
    private SoundClip _badFXSoundClip;
    private SoundClip _levelFinishSoundClip;
    private List<SoundClip> _fruitSoundClips;

    private bool _changedToMixedFruits = false;

    /// <summary>
    /// Stores both orderings of the asked pair, so a voice clip named in either order is found. In
    /// single rounds both hold the same name.
    /// </summary>
    private string _askedJuiceString1 = "";
    private string _askedJuiceString2 = "";




    // Start is called before the first frame update
    void Start()
    {
        //SOUND Init
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundClip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundClip = _sManager.addSound(_badFXClip, "SFX");
        _levelFinishSoundClip = _sManager.addSound(_levelFinishClip, "SFX");
        _fruitSoundClips = _sManager.addSounds(_fruitClips, "VOICE");
        // The fade screen starts invisible; its events drive the round changes through OnFade.
        _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        _fadeScreen.FadeEvent += OnFade;

        // Each randomizer draws child indexes from the fruit prefab's children.
        _goodFruitRandom = new Randomizer(_fruitPrefab.children);
        _firstGoodMixedFruitRandom = new Randomizer(_fruitPrefab.children);
        _secondGoodMixedFruitRandom = new Randomizer(_fruitPrefab.children);

        // The relisten button replays the current prompt, but only while clicks are allowed.
        _relistenButton.AddComponent<MouseEventSystem>().MouseEvent += ListenAskedJuice;
        SpawnFruits();
    }

    private void ListenAskedJuice(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK && _canClick)
        {
            PlayAskedFruitJuice(_askedJuiceString1, _askedJuiceString2);
        }
    }

    /// <summary>
    /// Reads the start color of the particle child at the same index in the FX prefab. The FX
    /// prefab's children must therefore be in the same order as the fruit prefab's.
    /// </summary>
    private Color GetJuiceColorByIndex(int index)
    {
        var prefabColor = _fruitFXSequencePrefab.children[index]
            .GetComponent<ParticleSystem>()
            .main.startColor;
        return prefabColor.color;
    }

    #region Call back functions

    // FADE STUFF Callback
    private void OnFade(FadeScreen target, FadeState state)
    {
        // INVISIBLE means the fade has revealed the new round, so input is unlocked. VISIBLE means
        // the screen is covered, so the old round is replaced out of view.
        if (state == FadeState.INVISIBLE)
        {
            _canClick = true;
        }
        else if (state == FadeState.VISIBLE)
        {
            if (!_changedToMixedFruits)
            {
                SpawnFruits();
            }
            else
            {
                SpawnMixedFruits();
            }
        }
    }


    #endregion Call back functions


    #region Private Functions

    /// <summary>
    /// Destroys the previous round's fruits and empties the juice to zero height. The juice color
    /// is left as it is and is set again by the next correct click.
    /// </summary>
    private void ClearGame()
    {

        // GET RID OF ALL POSSIBLE SPAWNED OBJECTS!
        if (_spawnedFruits != null && _spawnedFruits.Count > 0)
        {
            foreach (var fruit in _spawnedFruits)
                Destroy(fruit);
        }

        // 0. Clean the juice stuff
        _juice.localScale = new Vector3(1, 0, 0);

        _spawnedFruits = new List<GameObject>();

        // RESET the randoms
        _selectedGoodFruitIndexes = new List<int>();
        _clickedFruitsIndexes = new List<int>();
        _clickedFruits = new List<GameObject>();

        _juiceColorChanged = false;
    }

    /// <summary>
    /// Stops all sounds so prompts never overlap, then plays the clip named by the first string and
    /// falls back to the second ordering.
    /// </summary>
    private void PlayAskedFruitJuice(string juiceString1, string juiceString2){
        _sManager.StopAll();

        var soundClip1 = _fruitSoundClips.Find(j => j.Name == juiceString1);
        if(soundClip1  != null){
            soundClip1.Play();
        }else{
            var soundClip2 = _fruitSoundClips.Find(j => j.Name == juiceString2);
            soundClip2.Play();
        }
    }

    /// <summary>
    /// With the default count of 7, the first seven spawned fruits are all the wanted fruit and any
    /// further points get other fruits. If there are seven points or fewer, every fruit is the
    /// wanted one.
    /// </summary>
    private void SpawnFruits()
    {
        // Reset all the stuff
        ClearGame();

        // INIT THE RANDOMS
        ArrayUtils.randomize(ref _points);
        Randomizer pointsRandomnes = new Randomizer(_points);
        int fruitsToSpawn = 7;

        int goodFruitToDrink = _goodFruitRandom.getRandom();
        Randomizer currentRandomizer = new Randomizer(_fruitPrefab.children);
        // Blocking the wanted index keeps filler fruits from becoming extra correct answers.
        currentRandomizer.randomRule.addBlock(goodFruitToDrink);

        for (int i = 0; i < _points.Length; i++)
        {
            var randomPositionIndex = pointsRandomnes.getRandom();
            var spawnPosition = _points[randomPositionIndex].position;

            ObjectSequence fruit = Instantiate(_fruitPrefab, spawnPosition, Quaternion.identity);
            _spawnedFruits.Add(fruit.gameObject);

            // Fruits pop in from zero scale, each starting 0.05 s after the previous one.
            fruit.transform.DOScale(1, 0.5f).SetDelay(i * .05f).From(0f).SetEase(Ease.OutBack);
            
            if(i < fruitsToSpawn)
                fruit.setCurrentChildIndex(goodFruitToDrink);
            else{
                // When the rule reports no numbers left, it is reset and the wanted fruit is
                // blocked again, so any number of points can be filled.
                if (!currentRandomizer.randomRule.hasNumbersLeft())
                {
                    currentRandomizer.randomRule.Reset();
                    currentRandomizer.randomRule.addBlock(goodFruitToDrink);
                }
                fruit.setCurrentChildIndex(currentRandomizer.getRandom());
            }
            
            // The click handler sits on the visible child, which is why OnFruitClick reads the
            // target's parent.
            fruit.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += OnFruitClick;
        }

        _selectedGoodFruitIndexes.Add(goodFruitToDrink);
        _askedJuiceString1 = _fruitPrefab.children[goodFruitToDrink].name;
        _askedJuiceString2 = _fruitPrefab.children[goodFruitToDrink].name;
        Debug.Log("Selected fruit: " + _fruitPrefab.children[goodFruitToDrink].name);
        PlayAskedFruitJuice(_askedJuiceString1, _askedJuiceString2);
        // The count rises on spawn, so the first round from Start already counts toward
        // _singleFruitsToAsk.
        _askedFruitsSingle++;
    }

    private void SpawnMixedFruits()
    {
        // Reset all the stuff
        ClearGame();

        // INIT THE RANDOMS
        ArrayUtils.randomize(ref _points);
        Randomizer pointsRandomnes = new Randomizer(_points);
        Randomizer normalRandomizer = new Randomizer(_fruitPrefab.children);

        // The first fruit is blocked on the second randomizer before drawing, so the pair holds
        // two different fruits.
        int goodFruitToDrink_1 = _firstGoodMixedFruitRandom.getRandom();
        _secondGoodMixedFruitRandom.randomRule.addBlock(goodFruitToDrink_1); // So the second won't be similar like the first
        int goodFruitToDrink_2 = _secondGoodMixedFruitRandom.getRandom();
        
        // Both wanted fruits are blocked so that filler fruits never match either of them.
        normalRandomizer.randomRule.addBlock(goodFruitToDrink_1);
        normalRandomizer.randomRule.addBlock(goodFruitToDrink_2);

        int fruitsToSpawn = 7;

        for (int i = 0; i < _points.Length; i++)
        {
            var randomPositionIndex = pointsRandomnes.getRandom();
            var spawnPosition = _points[randomPositionIndex].position;

            ObjectSequence fruit = Instantiate(_fruitPrefab, spawnPosition, Quaternion.identity);
            _spawnedFruits.Add(fruit.gameObject);

            fruit.transform.DOScale(1, 0.5f).SetDelay(i * .05f).From(0f).SetEase(Ease.OutBack);

            if(i < fruitsToSpawn){
                // Even slots get the first fruit and odd slots get the second. Across slots 0 to 6
                // that gives four of the first and three of the second.
                if(i%2 == 0){
                    fruit.setCurrentChildIndex(goodFruitToDrink_1);
                }else{
                    fruit.setCurrentChildIndex(goodFruitToDrink_2);
                }
            }else{
                if (!normalRandomizer.randomRule.hasNumbersLeft())
                {
                    normalRandomizer.randomRule.Reset();
                    normalRandomizer.randomRule.addBlock(goodFruitToDrink_1);
                    normalRandomizer.randomRule.addBlock(goodFruitToDrink_2);
                }
                fruit.setCurrentChildIndex(normalRandomizer.getRandom());
            }
            
            fruit.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += OnFruitClick;
        }

        _selectedGoodFruitIndexes.Add(goodFruitToDrink_1);
        _selectedGoodFruitIndexes.Add(goodFruitToDrink_2);
        // For fruits named "Apple" and "Pear", these become "Apple and Pear" and "Pear and Apple".
        _askedJuiceString1 = _fruitPrefab.children[goodFruitToDrink_1].name + " and " + _fruitPrefab.children[goodFruitToDrink_2].name;
        _askedJuiceString2 = _fruitPrefab.children[goodFruitToDrink_2].name + " and " + _fruitPrefab.children[goodFruitToDrink_1].name;

        Debug.Log("Asking for: " + _askedJuiceString1);
        PlayAskedFruitJuice(_askedJuiceString1, _askedJuiceString2);

        _askedFruitsMixed++;
    }


    #endregion

    #region Callback Events

    private void OnFruitClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK && _canClick)
        {
            // target is the clicked child; its parent holds the ObjectSequence whose current index
            // identifies the fruit.
            var fruit = target.transform.parent.GetComponent<ObjectSequence>();
            int fruitIndex = (int)fruit.CurrentChildIndex;

            // Clear click event, so the player would not able to push many times!
            target.GetComponent<MouseEventSystem>().MouseEvent -= OnFruitClick;
            fruit.gameObject.SetActive(false); // Disable this object!
            
            // 2. CHECKING
            if (Array.IndexOf(_selectedGoodFruitIndexes.ToArray(), fruitIndex) != -1)
            {
                // Good ITEM!
                Vector3 scaleToSet = _juice.localScale;
                // The target height is taken from the current scale. Input stays locked until the
                // tween ends, so no other click can read a half-grown value.
                scaleToSet.y += _juiceFillAmount;

                { // Extra effect
                    // Input is released when the fill tween completes, but only if the jug is not
                    // yet full. Otherwise it stays locked until the next fade clears.
                    _canClick = false;
                    var effect = Instantiate(
                        _fruitFXSequencePrefab,
                        fruit.transform.position,
                        Quaternion.identity);

                    // The burst uses the fruit's child index, so its color matches the fruit.
                    effect.setCurrentChildIndex(fruitIndex);

                    Destroy(effect.gameObject, 1);
                }

                _juice.DOScaleY(scaleToSet.y, 1f).OnComplete(
                    () =>
                    {
                        // Check if juice filled!
                        if (scaleToSet.y >= 0.85f)
                        {
                            // WIN GOOD!
                            _levelFinishSoundClip.Play();
                            // Spawn effect
                            Instantiate(_fullEffect, Vector3.zero, transform.rotation).ParticleSystemDone += EffectComplete;
                        }
                        else
                        {
                            // Relese input
                            _canClick = true;
                        }
                    }
                );

                _goodFXSoundClip.Play();

                if (_changedToMixedFruits)
                {
                    // Only the first click on each wanted fruit counts toward the pair. Repeat
                    // clicks on a fruit already counted fall to the else branch.
                    if (_selectedGoodFruitIndexes.Count > 1 && !_clickedFruitsIndexes.Contains(fruitIndex))
                    { // So have two! Multiple Fruits
                        _clickedFruitsIndexes.Add(fruitIndex);
                        _clickedFruits.Add(target);

                        if (!_juiceColorChanged) // Mixed color still not changed
                        {
                            // On the second distinct fruit, the blend comes from the row whose
                            // MainFruit is the first-clicked type, using that row's entry for the
                            // second type. Each click order therefore needs its own row.
                            if (_clickedFruitsIndexes.Count == 2)
                            {
                                _juiceColorChanged = true;

                                JuiceFruitType firstFruitType = _clickedFruits[0].GetComponent<JuiceFruit>().type;
                                JuiceFruitType secondFruitType = _clickedFruits[1].GetComponent<JuiceFruit>().type;

                                Color juiceResultColor = _colorsDefinition
                                    .Where(c => c.MainFruit == firstFruitType).FirstOrDefault()
                                    .GetJuiceColorByFruitCombination(secondFruitType);

                                _juice.GetComponent<SpriteRenderer>().color = juiceResultColor;
                            }else{
                                // After only the first distinct fruit, the juice takes that
                                // fruit's own color.
                                _juice.GetComponent<SpriteRenderer>().color = GetJuiceColorByIndex(fruitIndex);
                            }
                        }
                    }else if (_clickedFruitsIndexes.Count < 2){
                        // A repeat of the first fruit before the pair is complete keeps the juice
                        // in that fruit's color.
                        _juice.GetComponent<SpriteRenderer>().color = GetJuiceColorByIndex(fruitIndex);
                    }
                }
                else
                {   // Single color 
                    _juice.GetComponent<SpriteRenderer>().color = GetJuiceColorByIndex(fruitIndex);
                }                    
            }
            else
            {
                // WRONG ANSWER!
                
                Debug.Log("Bad!");
                // A wrong fruit is only hidden, with a sound and an effect. The juice is unchanged
                // and input stays open.
                _badFXSoundClip.Play();
                Instantiate(_badEffect, fruit.transform.position, Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Fires when the full-jug effect ends. It switches to mixed rounds once enough single rounds
    /// were asked, and ends via Die once enough mixed rounds were asked. Otherwise it fades, and
    /// OnFade then builds the next round.
    /// </summary>
    private void EffectComplete(ParticleSystemEvent target)
    {
        if (_askedFruitsSingle >= _singleFruitsToAsk)
            _changedToMixedFruits = true;

        if(_changedToMixedFruits && _askedFruitsMixed >= _mixedFruitsToAsk){
            Debug.Log("END GAME!");

            Die();
        }
        else
            _fadeScreen.FadeInOut(0.7f, 0.5f);
    }

    #endregion

}

/// <summary>
/// Each row is keyed by the first-clicked fruit and lists the blend for each possible second fruit.
/// </summary>
[Serializable]
public class MixedColorDefinition
{
    public JuiceFruitType MainFruit;
    public FruitColorDefinition[] ColorsDefinitions;

    /// <summary>
    /// Returns the color of the first entry whose SecondFruit matches, or throws
    /// InvalidOperationException when the row has no such entry.
    /// </summary>
    public Color GetJuiceColorByFruitCombination(JuiceFruitType secondJuiceType)
    {
        return (ColorsDefinitions
        .Where(e => e.SecondFruit == secondJuiceType)
        .FirstOrDefault() ?? throw new InvalidOperationException("No color definition found"))
        .ResultColor;
    }
}

/// <summary>
/// Pairs a second fruit with the juice color it gives when combined with the row's MainFruit.
/// </summary>
[Serializable]
public class FruitColorDefinition
{
    public JuiceFruitType SecondFruit;
    public Color ResultColor;
}
