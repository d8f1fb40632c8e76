/*
 * Runs a find-the-missing-toy game in rounds. A row of identical toys is shown with its last one
 * hidden, and the player picks the matching toy from a lower row. DoAsk fills both rows.
 * DownToyClicked records wrong picks or tweens the correct one onto the hidden spot.
 * ToyMoveComplete reveals the hidden toy, and FullEffectDone starts the next round or ends the
 * game after toAsk rounds.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SelbeRio.Sound;
using Random = UnityEngine.Random;

public class FindTheMissingOne : CustomMainGameScript
{
    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner fullEffect;

    public float moveTime = 0.6f;

    public int toAsk = 5;
    [SerializeField] private int asked;

    /// <summary>
    /// Children come in pairs: 2k and 2k+1 are two colour variants of toy k. Up and down sequences
    /// must share this order.
    /// </summary>
    public ObjectSequence[] upToys;
    public ObjectSequence[] downToys;

    public GameObject arrow;

    private bool canClick;

    private int upToyIndex;
    private int coloredIndex;

    private int correctDownToyIndex;

    private Randomizer rndToy;

    private Randomizer rndBadToy;

    /// <summary>
    /// Wrong down toys picked this round. Further clicks on them are ignored.
    /// </summary>
    private List<ObjectSequence> alreadyClicked;
    /// <summary>
    /// Down-row positions recorded at start-up. They are restored each round because the correct
    /// toy is tweened away.
    /// </summary>
    private Vector3[] downToysOriginalPositions;

    private SoundManager _sManager;
    private SoundClip _goodFXSoundclip;
    private SoundClip _endRoundFXSoundclip;
    private SoundClip _badFXSoundclip;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endRoundFXSoundclip = _sManager.addSound(_endRoundFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        // Draws a toy number k from 0 to half the child count minus one, so ten children give 0 to
        // 4. DoAsk doubles it to reach the pair's first child.
        rndToy = new Randomizer(0, upToys[0].children.Length / 2 - 1, true);
        rndBadToy = new Randomizer(0, upToys[0].children.Length / 2 - 1, true);

        downToysOriginalPositions = new Vector3[downToys.Length];

        for (int i = 0; i < downToys.Length; i++)
        {
            downToysOriginalPositions[i] = downToys[i].transform.position;

            downToys[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += DownToyClicked;
        }

        DoAsk();
    }

    private void DoAsk()
    {
        asked++;
        alreadyClicked = new List<ObjectSequence>();
        upToyIndex = rndToy.getRandom() * 2;
        // Either 0 or 1, choosing which colour of the pair is asked.
        coloredIndex = Random.Range(0, 2);

        //set up toys
        for (int i = 0; i < upToys.Length; i++)
        {
            upToys[i].setCurrentChildIndex(upToyIndex + coloredIndex);
            // The last up toy is the missing one. It already shows the asked child but stays
            // hidden until ToyMoveComplete.
            if (i == upToys.Length - 1)
            {
                upToys[i].gameObject.SetActive(false);
            }
        }

        //show arrow
        if (!arrow.activeSelf)
            arrow.SetActive(true);

        //set down toys
        correctDownToyIndex = Random.Range(0, downToys.Length);

        List<int> alreadyUsed = new List<int>();
        alreadyUsed.Add(upToyIndex + coloredIndex);

        //set the correct toy
        downToys[correctDownToyIndex].setCurrentChildIndex(upToyIndex + coloredIndex);

        int randomIndex;
        int badIndex;

        int otherColorIndex = coloredIndex != 0 ? 0 : 1;

        // The other colour of the same toy goes into one more random slot as the close distractor.
        alreadyUsed.Add(upToyIndex + otherColorIndex);
        do
        {
            randomIndex = Random.Range(0, downToys.Length);
        } while (randomIndex == correctDownToyIndex);
        downToys[randomIndex].setCurrentChildIndex(upToyIndex + otherColorIndex);

        for (int i = 0; i < downToys.Length; i++)
        {
            downToys[i].gameObject.SetActive(true);
            //reset position of down toys
            downToys[i].transform.position = downToysOriginalPositions[i];

            //repopulate with scrap
            if (i != correctDownToyIndex && i != randomIndex)
            {
                // The remaining slots get other toys in the other colour. The loop rejects both
                // children of the asked toy, but distractors can repeat across slots.
                int badToyIndex;

                do
                {
                    badToyIndex = rndBadToy.getRandom() * 2;
                    badIndex = badToyIndex + otherColorIndex;
                } while (alreadyUsed.Contains(badIndex));

                downToys[i].setCurrentChildIndex(badIndex);
            }
        }

        canClick = true;
    }

    #region Down toys event managers
    /// <summary>
    /// A wrong pick plays the bad sound once and is then ignored. The correct pick closes input,
    /// hides the other down toys and the arrow, and flies the toy onto the missing spot.
    /// </summary>
    private void DownToyClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick && !alreadyClicked.Contains(target))
            {
                // A pick is identified by its slot position, which is compared with
                // correctDownToyIndex.
                int index = Array.IndexOf(downToys, target);

                if (index == correctDownToyIndex)
                {
                    canClick = false;
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    for (int i = 0; i < downToys.Length; i++)
                    {
                        if (i != index)
                        {
                            downToys[i].gameObject.SetActive(false);
                        }
                    }

                    arrow.SetActive(false);

                    Instantiate(goodEffect, Vector3.zero, Quaternion.identity);
                    target.transform.DOMove(upToys[upToys.Length - 1].transform.position, moveTime).
                        SetEase(Ease.Linear).
                        OnComplete(() => {
                            ToyMoveComplete(target);
                        });
                }
                else
                {
                    //incorrect answer
                    Debug.Log("Bad click!");
                    _badFXSoundclip.Play();
                    alreadyClicked.Add(target);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the moved toy for the hidden up toy, which already shows the same child, then waits
    /// for the full effect.
    /// </summary>
    private void ToyMoveComplete(ObjectSequence target)
    {
        target.gameObject.SetActive(false);

        upToys[upToys.Length - 1].gameObject.SetActive(true);

        _endRoundFXSoundclip.Play();
        Instantiate(fullEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += FullEffectDone;
    }

    private void FullEffectDone(ParticleSystemEvent target)
    {
        // asked is counted in DoAsk, so with toAsk 5 the game ends after the fifth round.
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            Die();
            return;
        }
        DoAsk();
    }
    #endregion
}
