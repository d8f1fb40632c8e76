/*
 * Runs a listening game where one set of family-member pictures is picked at random, a voice clip
 * names one member, and the player must click the matching picture. Start registers the sounds,
 * picks the set, hooks a click handler onto every member of that set and onto the replay button,
 * then calls DoAsk. DoAsk picks the asked member and plays its clip through ReListenButtonClicked.
 * A correct click in FamilyMemberClicked swaps that member's material and spawns an effect. The
 * effect's completion, GoodEffectDone, either asks again or plays the end effect, whose completion
 * calls Die. The canClick flag blocks input between a correct click and the next question.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Script;
using SelbeRio.Sound;
using SelbeRio.Visual;
using GAMEDATA = Main.GameManager.SYSTEM_DATA;
using UnityEngine;
using System.Collections.Generic;

public class ColorizeFamily : CustomMainGameScript
{
    #region INSPECTOR PROPS

    /// <summary>
    /// Voice clips are indexed by the asked member's index through _soundClips[familyMemberIndex],
    /// so their order must match the member order within each set.
    /// </summary>
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner fullEffect;
    public ParticleSystemCleaner goodEffect;
    public GameObject reListenButton;
    public ObjectSequence sets;
    /// <summary>
    /// Holds one row per set: setIndex selects the row and familyMemberIndex selects the member
    /// inside it.
    /// </summary>
    public MultiDimensionalGameObjectArray[] familyMembers;
    /// <summary>
    /// Parallel to familyMembers: the renderer at the same set and member index receives
    /// defaultMaterial on a correct answer.
    /// </summary>
    public MultiDimensionalSpriteRendererArray[] familyMemberRenderers;
    public Material defaultMaterial;
    #endregion
    #region VARIABLES
    /// <summary>
    /// True only while a question is open. A correct click clears it, so later clicks and replays
    /// are ignored until DoAsk sets it again.
    /// </summary>
    bool canClick;
    private int setIndex;
    private int familyMemberIndex;
    private Randomizer rndSet;
    private Randomizer rndFamilyMember;
    /// <summary>
    /// Holds the wrong members clicked during the current question and is reset by DoAsk, so each
    /// wrong picture plays the bad sound at most once per question.
    /// </summary>
    private List<GameObject> alreadyClicked;
    private SoundManager _sManager;
    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _endRoundFXSoundclip;
    private SoundClip _badFXSoundclip;
    #endregion
    #region UNITY METHODS
    private void Start()
    {
        //setup all sounds for this game
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _soundClips = _sManager.addSounds(_clips, "VOICE");

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endRoundFXSoundclip = _sManager.addSound(_endRoundFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        //setup randomizers for later random questions
        this.rndSet = new Randomizer(sets.children, true);
        // The set is chosen once per game, and only its members get click handlers, so every
        // question in this game comes from this set.
        setIndex = rndSet.getRandom(false);
        sets.setCurrentChildIndex(setIndex);
        // The member randomizer is built over the chosen set's elements, so its indices line up
        // with familyMembers[setIndex] and with _soundClips.
        this.rndFamilyMember = new Randomizer(this.familyMembers[setIndex].elements, false);

        for (int i = 0; i < familyMembers[setIndex].Length; i++)
        {
            familyMembers[setIndex][i].AddComponent<MouseEventSystem>().MouseEvent += this.FamilyMemberClicked;
        }

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += this.ReListenButtonClicked;
        DoAsk();
    }

    #endregion

    #region PRIVATE METHODS

    private void DoAsk()
    {
        alreadyClicked = new List<GameObject>();

        familyMemberIndex = rndFamilyMember.getRandom(false);

        Debug.Log("Family member asked: " + familyMembers[setIndex][familyMemberIndex].name);
        canClick = true;
        // Reuses the replay handler to play the question clip. canClick must be set first, because
        // the handler ignores calls while it is false.
        ReListenButtonClicked(null , MouseEventType.CLICK);
    }

    #region EVENT EMITTERS HANDLERS

    private void FamilyMemberClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            // Compares the clicked object's position in the set's element array with the asked
            // index. For example, if member 2 was asked, only the element at index 2 counts as
            // correct.
            if (System.Array.IndexOf(familyMembers[setIndex].elements, target) == this.familyMemberIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                this.familyMemberRenderers[setIndex][familyMemberIndex].material = this.defaultMaterial;
                // The next step waits for this effect's ParticleSystemDone event instead of
                // running here.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += this.GoodEffectDone;
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();
                alreadyClicked.Add(target);
            }
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        // Once the member randomizer reports no numbers left, the full effect is shown; otherwise
        // the next member is asked.
        if (!rndFamilyMember.randomRule.hasNumbersLeft())
        {
            _endRoundFXSoundclip.Play();
            Instantiate(fullEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += this.FullEffectDone;
        }
        else
        {
            DoAsk();
        }
    }

    private void FullEffectDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD!");
        this.Die();
    }

    private void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        // Replay is skipped while the clip is already playing, so repeated clicks do not restart
        // it. The target argument is unused, which lets DoAsk pass null.
        if (type == MouseEventType.CLICK && canClick && !_sManager.IsPlaying(_soundClips[familyMemberIndex]))
        {
            _soundClips[familyMemberIndex].Play();
        }
    }
    #endregion

    #endregion
}
