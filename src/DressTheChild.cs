/*
 * Runs a dressing game that walks through the clothing sets in fixed order. For each set the
 * player cycles through item choices with two arrows and confirms with the OK button. Start
 * registers the sounds, hooks the arrows and the button, and begins at set 0. DoAsk shows the set,
 * hides the item on the child, resets the choice and highlights the set's number. OkButtonClicked
 * copies the chosen index onto the child, dims the number and advances setIndex. A poof effect's
 * completion then calls DoAsk for the next set, and after the last set the full effect's
 * completion calls Die. sets, itemsOnChild, items and numbers are parallel arrays indexed by
 * setIndex.
 */
using UnityEngine;
using Main;
using UnityEngine.UI;

using SelbeRio.Sound;
using SelbeRio.Script;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using SelbeRio.Events;

using GAMEDATA = Main.GameManager.SYSTEM_DATA;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DressTheChild : CustomMainGameScript
{
    #region INSPECTOR PROPS

    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _clickFXClip;

    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner poofEffect;
    public ParticleSystemCleaner fullEffect;
    /// <summary>
    /// The arrow at index 0 steps backward and any other arrow steps forward.
    /// </summary>
    public GameObject[] arrows;
    public GameObject[] sets;
    /// <summary>
    /// Both sequences of a set need the same child order, because the index chosen in items is
    /// applied directly to itemsOnChild.
    /// </summary>
    public ObjectSequence[] itemsOnChild;
    public ObjectSequence[] items;
    public SpriteRenderer[] numbers;
    public GameObject okButton;
    #endregion
    #region VARIABLES
    bool canClick;
    private int setIndex;
    /// <summary>
    /// Index of the item currently shown in items[setIndex], kept between 0 and children.Length-1
    /// by wrapping.
    /// </summary>
    private int selectIndex;
    private SoundManager _sManager;
    private SoundClip _goodFXSoundclip;
    private SoundClip _endRoundFXSoundclip;
    private SoundClip _clickFXSoundclip;
    #endregion

    #region UNITY METHODS
    private void Start()
    {
        //setup all sounds for this game
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endRoundFXSoundclip = _sManager.addSound(_endRoundFXClip, "SFX");
        _clickFXSoundclip = _sManager.addSound(_clickFXClip, "SFX");

        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].AddComponent<MouseEventSystem>().MouseEvent += this.ArrowClicked;
        }

        okButton.AddComponent<MouseEventSystem>().MouseEvent += this.OkButtonClicked;

        setIndex = 0;
        DoAsk();
    }

    #endregion

    #region PRIVATE METHODS

    private void DoAsk()
    {
        sets[setIndex].SetActive(true);
        // The item on the child stays hidden until the choice is confirmed with OK.
        itemsOnChild[setIndex].gameObject.SetActive(false);
        selectIndex = 0;
        items[setIndex].setCurrentChildIndex(selectIndex);
        // Color is a value type, so the alpha is changed on a copy and written back. Full opacity
        // marks the current set, and OkButtonClicked lowers it to 0.25 once the set is done.
        Color temp = numbers[setIndex].color;
        temp.a = 1.0f;
        numbers[setIndex].color = temp;

       

        canClick = true;
    }


    #region EVENT EMITTERS HANDLERS

    private void ArrowClicked(GameObject target, MouseEventType type)
    {
        if (type== MouseEventType.CLICK && canClick)
        {
            if (System.Array.IndexOf(arrows, target) == 0)
            {
                // Wraps in both directions. With 4 items, stepping back from 0 gives 3 and
                // stepping forward from 3 gives 0.
                selectIndex--;
                if (selectIndex < 0)
                {
                    selectIndex = items[setIndex].children.Length - 1;
                }
            }
            else
            {
                selectIndex++;
                if (selectIndex >= items[setIndex].children.Length)
                {
                    selectIndex = 0;
                }
            }
            _clickFXSoundclip.Play();
            items[setIndex].setCurrentChildIndex(selectIndex);
        }
    }

    private void OkButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            // Blocks arrows and OK until the poof completion calls DoAsk again.
            canClick = false;
            _goodFXSoundclip.Play();
            Instantiate(goodEffect, target.transform.position, Quaternion.identity);
            // Shows on the child the same index the player selected in the chooser.
            itemsOnChild[setIndex].setCurrentChildIndex(items[setIndex].CurrentChildIndex);
            itemsOnChild[setIndex].gameObject.SetActive(true);
            items[setIndex].gameObject.SetActive(false);

            Color temp = numbers[setIndex].color;
            temp.a = 0.25f;
            numbers[setIndex].color = temp;

            // After the increment setIndex can equal sets.Length, so the final branch uses
            // setIndex-1 to reach the set just finished.
            setIndex++;
            if (setIndex >= sets.Length)
            {
                // No handler is attached to this poof; the full effect's completion ends the game.
                Instantiate(poofEffect, itemsOnChild[setIndex-1].transform.position, Quaternion.identity);
                _endRoundFXSoundclip.Play();
                Instantiate(fullEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += this.FullEffectDone;
            }
            else
            {
                // Plays on the next set's object on the child. Only this poof's completion
                // advances the game, calling DoAsk with the already incremented setIndex.
                Instantiate(poofEffect, itemsOnChild[setIndex].transform.position, Quaternion.identity).ParticleSystemDone += this.PoofEffectDone;
            }
        }
    }

    private void PoofEffectDone(ParticleSystemEvent target)
    {

        DoAsk();
    }

    private void FullEffectDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD!");
        this.Die();
    }
    #endregion

    #endregion
}
