/*
 * Runs a dress-up game. Each round picks a character set, hides that child's worn clothes and asks
 * by voice for each piece in the order of childCloths. Clicking the loose piece whose name matches
 * the requested one shows the worn piece, hides and unhooks the loose one, and asks for the next.
 * The last piece plays a round effect; when it ends, either another round starts or, once rndSet
 * has no numbers left, Die is called. Picking a set blocks its paired set.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.GameUtil;
using DG.Tweening;
using SelbeRio.Util;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Events;

/// <summary>
/// Vestindo as crianças: Os personagens chegam para brincar na casa de boneca, o jogador tem que vestir todas as roupinhas de cada um ao ser solicitado.
/// </summary>
public class DressTheChildren : CustomMainGameScript {

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner fullEffect;
    public GameObject reListenButton;
    public ObjectSequence set;
    public MultiDimensionalGameObjectArray[] cloths;
    /// <summary>
    /// cloths[s] holds the clickable loose pieces of set s, and childCloths[s] the worn pieces in
    /// the order they are asked.
    /// </summary>
    public MultiDimensionalGameObjectArray[] childCloths;

    //SoundManager
    SoundManager _sManager;
    SoundClip _goodFXSoundclip;
    SoundClip _endRoundFXSoundclip;
    SoundClip _badFXSoundclip;

    bool canClick = false;
    int setIndex, clothIndex;
    Randomizer rndSet;
    List<GameObject> alreadyClicked;
    /// <summary>
    /// Name of the piece currently asked, kept so the replay button repeats the right prompt.
    /// </summary>
    string _lastSoundName;

    void Start() {

        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _sManager.addSounds(_clips, "VOICE");
        //FX
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endRoundFXSoundclip = _sManager.addSound(_endRoundFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        rndSet = new Randomizer(set.children);

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;

        DoAsk();
    }

    private void DoAsk() {
        alreadyClicked = new List<GameObject>();
        clothIndex = 0;

        setIndex = rndSet.getRandom();
        // Sets come in pairs, 0 with 1 and 2 with 3; drawing one adds a block on its partner in
        // rndSet's rule.
        switch (setIndex) {
            case 0:  //LARANJA
                rndSet.randomRule.addBlock(1);  //AZUL
                break;
            case 1: //AZUL
                rndSet.randomRule.addBlock(0); //LARANJA
                break;
            case 2: //VERDE
                rndSet.randomRule.addBlock(3); //ROSA
                break;
            case 3: //ROSA
                rndSet.randomRule.addBlock(2); //VERDE
                break;
        }
        Debug.Log(rndSet.randomRule.getNumbersLeft());
        set.setCurrentChildIndex(setIndex);
        for (int i = 0; i < childCloths[setIndex].Length; ++i) {
            if (childCloths[setIndex][i].activeSelf)
                childCloths[setIndex][i].SetActive(false);
        }

        for (int i = 0; i < cloths[setIndex].Length; ++i) {
            // Handlers go only on the chosen set's loose pieces, attached when that set is drawn.
            cloths[setIndex][i].AddComponent<MouseEventSystem>().MouseEvent += ClothClicked;
        }

        _lastSoundName = childCloths[setIndex][0].name;
        Debug.Log($"cloth asked: {childCloths[setIndex][0].name}");
        canClick = true; PlaySound(childCloths[setIndex][0].name);
    }
    void PlaySound(string name) {
        _sManager.StopAll();
        _sManager.CleanUp();
        _sManager.Play(_sManager.getLayerByName("VOICE").getSoundByName(name));
    }

    private void ClothClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target)) {

            // Matches by name, ignoring case, so a loose piece and its worn counterpart need the
            // same name.
            if (target.name.ToLower() == childCloths[setIndex][clothIndex].name.ToLower()) {
                canClick = false;

                Debug.Log("Good click!");
                childCloths[setIndex][clothIndex].SetActive(true);
                // Unhooked so the hidden piece no longer reaches this handler.
                target.GetComponent<MouseEventSystem>().MouseEvent -= ClothClicked;
                target.SetActive(false);
                Instantiate(goodEffect, childCloths[setIndex][clothIndex].transform.position, Quaternion.identity);

                // Example: with three worn pieces, the correct click at clothIndex 2 ends the
                // round.
                if (clothIndex >= childCloths[setIndex].Length - 1) {
                    _endRoundFXSoundclip.Play();
                    Instantiate(fullEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                } else {
                    clothIndex++;
                    _lastSoundName = childCloths[setIndex][clothIndex].name;
                    PlaySound(_lastSoundName);
                    // The success sound starts after PlaySound, so PlaySound's StopAll call runs
                    // before it.
                    _goodFXSoundclip.Play();
                    Debug.Log($"cloth asked: {childCloths[setIndex][clothIndex].name}");
                    // Cleared because a piece rejected earlier may be the one asked next.
                    alreadyClicked = new List<GameObject>();
                    canClick = true;
                }
            } else {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();
                alreadyClicked.Add(target);
            }
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target) {
        if (!rndSet.randomRule.hasNumbersLeft()) {
            Debug.Log("END GAME GOOD!");

            Die();
        } else {
            // Starts the next round at once, with no delay.
            DoAsk();
        }
    }

    private void ReListenButtonClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK && canClick) {
            PlaySound(_lastSoundName);
        }
    }
}
