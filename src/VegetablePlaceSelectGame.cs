using System.Collections.Generic;
using System.Linq;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Sound;
using SelbeRio.Visual.FadeScreen;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This is the mini-game for vegetable place selection.
/// </summary>
public class VegetablePlaceSelectGame : CustomMainGameScript
{
    /// <summary>
    /// This array holds sound clips for different vegetables.
    /// </summary>
    [SerializeField]
    private MultiDimensionalAudioClipArray[] _vegetablesClips;

    /// <summary>
    /// This audio clip is played when the player selects the correct vegetable.
    /// </summary>
    [SerializeField]
    private AudioClip _goodFXClip;

    /// <summary>
    /// This audio clip is played when the player selects the wrong vegetable.
    /// </summary>
    [SerializeField]
    private AudioClip _badFXClip;

    /// <summary>
    /// This particle effect is shown when the player selects the correct vegetable.
    /// </summary>
    [SerializeField]
    private ParticleSystemCleaner _goodEffect;

    /// <summary>
    /// This particle effect is shown when the player selects the wrong vegetable.
    /// </summary>
    [SerializeField]
    private ParticleSystemCleaner _badEffect;

    /// <summary>
    /// This particle effect is shown after a correct selection; when it completes, the next round starts.
    /// </summary>
    [SerializeField]
    private ParticleSystemCleaner _fullEffect;

    /// <summary>
    /// This array holds vegetable levels.
    /// </summary>
    [SerializeField]
    private VegetableLevel[] _vegetableLevels;

    /// <summary>
    /// This object holds data about the current level.
    /// </summary>
    private VegetableLevel _vegetableLevel;

    /// <summary>
    /// This is a reference to an ObjectSequence, which contains vegetable objects.
    /// </summary>
    [SerializeField]
    private ObjectSequence _vegetablePrefab;

    /// <summary>
    /// This object is the Randomizer for vegetables, which randomly picks a vegetable.
    /// </summary>
    private Randomizer _vegetableRandom;

    /// <summary>
    /// This is a button that will make the vegetable sound play again.
    /// </summary>
    [SerializeField]
    private GameObject _relistenButton;

    /// <summary>
    /// This sets the maximum amount of vegetables that will be asked per level.
    /// </summary>
    [Range(1, 6)]
    [SerializeField]
    private int _maxAsks;

    /// <summary>
    /// This counts the amount of times the player has answered correctly.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    private int _asked;

    /// <summary>
    /// This boolean tracks if the correct choice has been found, or not. 
    /// </summary>
    private bool _askedVegetableFound = false;

    /// <summary>
    /// This tracks the current level.
    /// </summary>
    private int _levelIndex = 0;

    /// <summary>
    /// This keeps track of the object containing the selected vegetable.
    /// </summary>
    private GameObject _selectedVegetablePlace;

    /// <summary>
    /// This keeps track of the fade screen.
    /// </summary>
    private FadeScreen _fadeScreen;

    /// <summary>
    /// This keeps track of the sound manager.
    /// </summary>
    private SoundManager _sManager;

    /// <summary>
    /// This array keeps track of sound clips.
    /// </summary>
    private SoundClip[][] _soundClips;

    /// <summary>
    /// This is the sound clip that gets played when the player clicks on the correct vegetable.
    /// </summary>
    private SoundClip _goodFXSoundClip;

    /// <summary>
    /// This is the sound clip that gets played when the player clicks on the wrong vegetable.
    /// </summary>
    private SoundClip _badFXSoundClip;

    /// <summary>
    /// This list holds the spawned vegetables.
    /// </summary>
    private List<GameObject> _spawnedVegetables;

    /// <summary>
    /// This list holds vegetable sounds that can be looked up by name.
    /// </summary>
    private List<SoundClip> _vegetableSounds;

    /// <summary>
    /// This keeps track of the string of the vegetable currently asked.
    /// </summary>
    private string _askedVegetableString;

    /// <summary>
    /// Index of the place in `places` that holds the asked vegetable, set fresh each round.
    /// </summary>
    private int goodPlaceIndex;
    /// <summary>
    /// Index into `_soundClips[level]`. Clips come in pairs per vegetable child: even is beside the
    /// basket, odd is in it. Child 3 gives 6 beside or 7 in.
    /// </summary>
    private int vegetableIndex;
    /// <summary>
    /// Previous round's asked child index, so the next round can avoid it. The start value only
    /// avoids a first-round match while there are fewer children than it.
    /// </summary>
    private uint lastGoodVegetableIndex = 9999;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _goodFXSoundClip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundClip = _sManager.addSound(_badFXClip, "SFX");

        // One clip array per level, indexed by `_levelIndex`. There must be at least two entries,
        // each holding two clips per vegetable child.
        _soundClips = new SoundClip[_vegetablesClips.Length][];

        for (int i = 0; i < _vegetablesClips.Length; i++)
        {
            _soundClips[i] = _sManager.addSounds(_vegetablesClips[i].elements, "VOICE").ToArray();
        }

        _relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        // Starts invisible. `OnFade` then drives every round after the first: opaque rebuilds the
        // board and invisible re-enables clicks.
        _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        _fadeScreen.FadeEvent += OnFade;

        // Kept across rounds so draws carry over between rounds. It is reset in
        // `CreateVegetableGame` once no numbers are left.
        _vegetableRandom = new Randomizer(_vegetablePrefab.children, false);

        CreateVegetableGame(0);
    }

    /// <summary>
    /// This method is called when the relisten button is clicked. It will replay the currently asked vegetable sound.
    /// </summary>
    private void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            // Replay is ignored once the answer is found, until the next round's fade finishes.
            if (!_askedVegetableFound)
            {
                // Does not restart the prompt while it is still playing.
                if (!_sManager.IsPlaying(_soundClips[_levelIndex][vegetableIndex]))
                {
                    _soundClips[_levelIndex][vegetableIndex].Play();
                }
            }
        }
    }

    /// <summary>
    /// This method handles fade events. If the screen is completely opaque, a new game will be started.
    /// </summary>
    private void OnFade(FadeScreen target, FadeState state)
    {
        // The board is rebuilt while fully covered, so the swap is not seen. The new level has
        // already been applied by `EffectComplete`.
        if (state == FadeState.OPAQUE)
        {
            CreateVegetableGame(_levelIndex);
        }
        else if (state == FadeState.INVISIBLE)
        {
            // `_askedVegetableFound` stays true through the whole fade, so clicks during the
            // transition do nothing.
            _askedVegetableFound = false;
        }
    }

    /// <summary>
    /// This resets the game.
    /// </summary>
    private void ClearGame()
    {
        if (_vegetableLevel != null)
        {
            Destroy(_vegetableLevel.gameObject);
        }

        if (_spawnedVegetables != null)
        {
            foreach (GameObject spawnedVegetable in _spawnedVegetables)
            {
                Destroy(spawnedVegetable);
            }
        }

        _spawnedVegetables = new List<GameObject>();
    }

    /// <summary>
    /// This method sets up and prepares the game so the player is able to play it.
    /// </summary>
    void CreateVegetableGame(int levelIndex)
    {
        ClearGame();
        
        _vegetableLevel = Instantiate(_vegetableLevels[levelIndex]);

        // Inside places come first, then outside ones. The fixed indices below refer to this
        // order.
        Transform[] places = _vegetableLevel.InsideBoxTransforms.Concat(_vegetableLevel.OutsideBoxTransforms).ToArray();

        Randomizer vegetablePlaceRandomiser = new Randomizer(places, false);

        goodPlaceIndex = vegetablePlaceRandomiser.getRandom(false);

        Debug.Log("goodPlaceIndex: " + goodPlaceIndex);

        _selectedVegetablePlace = places[goodPlaceIndex].gameObject;
        // Placed as a child of the place so its world x reflects that place.
        ObjectSequence goodVegetableSequence = Instantiate(_vegetablePrefab, _selectedVegetablePlace.transform);

        if (!_vegetableRandom.randomRule.hasNumbersLeft())
        {
            _vegetableRandom.randomRule.Reset();
        }

        // Redraws until the index differs from last round's, so two rounds in a row never ask the
        // same vegetable.
        do
        {
            goodVegetableSequence.setCurrentChildIndex(_vegetableRandom.getRandom(false));
        } while (goodVegetableSequence.CurrentChildIndex == lastGoodVegetableIndex);

        lastGoodVegetableIndex = goodVegetableSequence.CurrentChildIndex;

        goodVegetableSequence.transform.localPosition = Vector3.zero;
        // `OnVegetableClick` reads this flag on the clicked child's parent, so the prefab root
        // must carry `VegetableType`.
        goodVegetableSequence.gameObject.GetComponent<VegetableType>().isGoodPosition = true;

        Randomizer otherVegetableRandomiser = new Randomizer(_vegetablePrefab.children, false);

        // Keeps the last draw from `_vegetableRandom` out of the filler picks, so the asked
        // vegetable appears only where placed on purpose.
        otherVegetableRandomiser.randomRule.addBlock(_vegetableRandom.randomRule.getLastBlock());

        int randomGoodPlaceIndex = 0;

        // Read after the local position is zeroed, so this is the place's own world x.
        float xPos = goodVegetableSequence.transform.position.x;

        // Any nonzero world x counts as beside the basket. Only an exact 0 counts as in it, so
        // inside places must sit at x = 0.
        if (xPos < 0 || xPos > 0)
        {
            _askedVegetableString = goodVegetableSequence.CurrentChild.name + " de langa cos";
            vegetableIndex = (int)goodVegetableSequence.CurrentChildIndex * 2;
            if (_levelIndex == 0)
            {
                // A place index that gets a second, unmarked copy of the asked vegetable. If it
                // equals `goodPlaceIndex` or is past the end of `places`, no copy appears.
                randomGoodPlaceIndex = 0;
            }
            else
            {
                // A float in [0, 1] compared with 0.5 gives a roughly even choice between the two
                // indices.
                randomGoodPlaceIndex = Random.Range(0, 1f) > 0.5f ? 0 : 1;
            }
        }
        else
        {
            _askedVegetableString = goodVegetableSequence.CurrentChild.name + " din cos";
            vegetableIndex = (int)goodVegetableSequence.CurrentChildIndex * 2 + 1;
            if (_levelIndex == 0)
            {
                randomGoodPlaceIndex = Random.Range(0, 1f) > 0.5f ? 1 : 2;
            }
            else
            {
                randomGoodPlaceIndex = Random.Range(0, 1f) > 0.5f ? 2 : 3;
            }
        }

        Debug.Log(_askedVegetableString);

        for (int i = 0; i < places.Length; i++)
        {
            ObjectSequence vegetable = null;

            // The good place already holds `goodVegetableSequence` and must not get a second
            // object.
            if (places[i] != _selectedVegetablePlace.transform)
            {
                vegetable = Instantiate(_vegetablePrefab, places[i]);
                vegetable.transform.localPosition = Vector3.zero;

                if (i == randomGoodPlaceIndex)
                {
                    vegetable.setCurrentChildIndex(goodVegetableSequence.CurrentChildIndex);
                }
                else
                {
                    vegetable.setCurrentChildIndex(otherVegetableRandomiser.getRandom(false));
                }
            }
            else
            {
                vegetable = goodVegetableSequence;
            }

            // Only the visible child is clickable. Its parent is the `ObjectSequence` carrying
            // `VegetableType`.
            vegetable.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += OnVegetableClick;
        }

        // Uses the parameter, whereas `DoRelisten` uses `_levelIndex`; all calls pass equal
        // values.
        _soundClips[levelIndex][vegetableIndex].Play();
    }

    /// <summary>
    /// This method plays the asked vegetable sound.
    /// </summary>
    private void PlayAskedVegetableSound(string vegetableString)
    {
        _sManager.StopAll();

        _vegetableSounds.Find(v => v.Name == vegetableString).Play();
    }

    /// <summary>
    /// This method gets called when the user clicks on a vegetable. It checks whether the clicked vegetable is correct or not.
    /// </summary>
    private void OnVegetableClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (!_askedVegetableFound)
            {
                if (target.transform.parent.gameObject.GetComponent<VegetableType>().isGoodPosition)
                {
                    // Set before effects so repeat clicks on a right answer are ignored until the
                    // next round.
                    _askedVegetableFound = true;

                    Debug.Log("Good!");
                    _goodFXSoundClip.Play();

                    Instantiate(_goodEffect, target.transform.position, transform.rotation);

                    // This effect's completion, not the click, advances the round.
                    Instantiate(_fullEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += EffectComplete;
                }
                else
                {
                    _badFXSoundClip.Play();

                    Instantiate(_badEffect, target.transform.position, Quaternion.identity);

                    // Removes the wrong pick so it cannot be clicked again.
                    Destroy(target.transform.parent.gameObject);

                    Debug.Log("Bad!");
                }
            }
        }
    }

    /// <summary>
    /// This method plays once the particle effect gets completed. It checks and starts a new game if requirements are met. 
    /// </summary>
    private void EffectComplete(ParticleSystemEvent target)
    {
        // Counts completed rounds, including the one built in `Start`. With `_maxAsks` 3, rounds
        // 1–3 use level 0, rounds 4–6 level 1, then the game ends.
        _asked++;

        if (_levelIndex == 0 && _asked >= _maxAsks)
        {
            _asked = 0;
            _levelIndex = 1;
        }
        else if (_levelIndex != 0 && _asked >= _maxAsks)
        {
            Debug.Log("End game good!");
            // Returns before the fade, so no further round is built.
            Die();
            return;
        }

        _fadeScreen.FadeInOut(0.7f, 0.5f);
    }
}
