/*
 * Runs a matching game in rounds. Each round picks a vehicle, plays its name, and asks the player
 * to select one item from the left row and one from the right row. Both items must show the same
 * child index as the asked vehicle. Start registers sounds and click handlers, records slot
 * positions and calls DoAsk. Clicks on either side go through LeftVehicleClicked or
 * RightVehicleClicked into CheckIfMatch. A correct pair is tweened onto the whole vehicle, and
 * VehicleMoveDone then FullEffectDone either start the next round or end the game after toAsk
 * rounds. canClick blocks input between rounds.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class AssambleVehicles : CustomMainGameScript
{
    public AudioClip[] _vehicleClips;
    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner poofEffect;
    public ParticleSystemCleaner fullEffect;

    public float moveTime = 0.6f;

    /// <summary>
    /// Number of rounds to play. FullEffectDone compares asked with this and ends the game once
    /// asked reaches it.
    /// </summary>
    public int toAsk = 5;
    public Color BorderColor;
    /// <summary>
    /// Rounds started so far. It is increased at the very start of each DoAsk, before the board is
    /// built.
    /// </summary>
    [SerializeField] private int asked;

    /// <summary>
    /// Shows the whole asked vehicle. Its child index is the answer that both selected items must
    /// equal. It stays hidden from the start of a round until the pair has moved onto it.
    /// </summary>
    public ObjectSequence fullVehicle;
    /// <summary>
    /// Start and DoAsk index the left and right rows together, using the left row's length, so both
    /// arrays must be the same length. DoAsk also needs at least two slots so it can put the right
    /// row's answer at a different position from the left's.
    /// </summary>
    public ObjectSequence[] leftVehicles;
    public ObjectSequence[] rightVehicles;

    public GameObject reListenButton;

    private bool canClick;

    private int vehicleIndex;
    private int leftCorrectIndex;
    private int rightCorrectIndex;

    /// <summary>
    /// Draws the asked vehicle each round. rndBadVehicle draws distractors from the same children,
    /// and its rule is reset at the end of every round set-up.
    /// </summary>
    private Randomizer rndVehicle;

    private Randomizer rndBadVehicle;

    /// <summary>
    /// Positions recorded at start-up. DoAsk restores them each round because the matched pair is
    /// tweened away from its slots.
    /// </summary>
    private Vector3[] leftVehicleOriginalPositions;
    private Vector3[] rightVehicleOriginalPositions;

    /// <summary>
    /// Current selection on each side, or null when nothing is selected. CheckIfMatch only judges
    /// once both are set.
    /// </summary>
    private ObjectSequence leftVehicleClicked;
    private ObjectSequence rightVehicleClicked;

    private SoundManager _sManager;
    private SoundClip _goodFXSoundclip;
    private SoundClip _endRoundFXSoundclip;
    private SoundClip _badFXSoundclip;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _sManager.addSounds(_vehicleClips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endRoundFXSoundclip = _sManager.addSound(_endRoundFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;

        rndVehicle = new Randomizer(fullVehicle.children, true);
        rndBadVehicle = new Randomizer(fullVehicle.children, true);

        leftVehicleOriginalPositions = new Vector3[leftVehicles.Length];
        rightVehicleOriginalPositions = new Vector3[rightVehicles.Length];

        for (int i = 0; i < leftVehicles.Length; i++)
        {
            leftVehicleOriginalPositions[i] = leftVehicles[i].transform.position;
            rightVehicleOriginalPositions[i] = rightVehicles[i].transform.position;

            // Every slot reports mouse events to one handler per side, which receives the slot
            // itself as its target.
            leftVehicles[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += LeftVehicleClicked;
            rightVehicles[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += RightVehicleClicked;
        }

        // The first round starts at once. Later rounds are started from FullEffectDone.
        DoAsk();
    }

    /// <summary>
    /// Builds one round. It chooses the asked vehicle and places it at a random left slot and a
    /// right slot at a different position. It fills every other slot with distractors, restores
    /// positions and border colours, then opens input and plays the vehicle's name.
    /// </summary>
    private void DoAsk()
    {
        //increase asked questions
        asked++;

        //set vehicle
        vehicleIndex = rndVehicle.getRandom();
        fullVehicle.setCurrentChildIndex(vehicleIndex);
        Debug.Log("Vehicle asked: " + fullVehicle.CurrentChild.name);
        fullVehicle.gameObject.SetActive(false);

        //set left vehicles
        leftCorrectIndex = Random.Range(0, leftVehicles.Length);
        Debug.Log("Good left index: " + leftCorrectIndex);
        leftVehicles[leftCorrectIndex].setCurrentChildIndex(vehicleIndex);
        // Slots already given a vehicle on each side. It is seeded with the correct slot, so the
        // fill loop below never overwrites the answer.
        List<int> leftAlreadyUsed = new List<int>();
        leftAlreadyUsed.Add(leftCorrectIndex);

        //set right vehicles
        do
        {
            // Rerolled until it differs from the left slot, so the two correct items never share a
            // slot position.
            rightCorrectIndex = Random.Range(0, rightVehicles.Length);
        } while (rightCorrectIndex == leftCorrectIndex);

        Debug.Log("Good right index: " + rightCorrectIndex);
        rightVehicles[rightCorrectIndex].setCurrentChildIndex(vehicleIndex);
        List<int> rightAlreadyUsed = new List<int>();
        rightAlreadyUsed.Add(rightCorrectIndex);

        int badVehicleIndex;
        int randomIndex;

        // Vehicle indices already on screen. Starting with the asked one keeps any distractor from
        // showing the answer.
        List<int> alreadyUsedBad = new List<int>();
        alreadyUsedBad.Add(vehicleIndex);

        // The counter i only counts fills. Each pass draws one new distractor and puts it in a
        // random free slot on every side whose correct slot is not i, so each side gets length
        // minus one distractors. Example with three slots, left correct 0 and right correct 1:
        // pass 0 fills one right slot, pass 1 fills one left slot, and pass 2 puts the same
        // distractor on both sides.
        for (int i = 0; i < leftVehicles.Length; i++)
        {
            //set left
            leftVehicles[i].gameObject.SetActive(true);
            //reset position of left vehicle
            leftVehicles[i].transform.position = leftVehicleOriginalPositions[i];

            //set right
            rightVehicles[i].gameObject.SetActive(true);
            //reset position of right vehicle
            rightVehicles[i].transform.position = rightVehicleOriginalPositions[i];

            //make sure bad vehicle is not already present
            do
            {
                badVehicleIndex = rndBadVehicle.getRandom();
            } while (alreadyUsedBad.Contains(badVehicleIndex));

            if (i != leftCorrectIndex)
            {
                //make sure index is unique
                do
                {
                    randomIndex = Random.Range(0, leftVehicles.Length);
                } while (leftAlreadyUsed.Contains(randomIndex));
                leftAlreadyUsed.Add(randomIndex);

                leftVehicles[randomIndex].setCurrentChildIndex(badVehicleIndex);

                // The left and right correct indices differ, so i skips at most one side. That
                // means every drawn distractor is placed at least once and recorded here or below,
                // and no distractor repeats on one side.
                if (!alreadyUsedBad.Contains(badVehicleIndex))
                    alreadyUsedBad.Add(badVehicleIndex);
            }

            if (i != rightCorrectIndex)
            {
                //make sure index is unique
                do
                {
                    randomIndex = Random.Range(0, rightVehicles.Length);
                } while (rightAlreadyUsed.Contains(randomIndex));
                rightAlreadyUsed.Add(randomIndex);

                rightVehicles[randomIndex].setCurrentChildIndex(badVehicleIndex);

                if (!alreadyUsedBad.Contains(badVehicleIndex))
                    alreadyUsedBad.Add(badVehicleIndex);
            }
        }

        foreach (var v in leftVehicles)
        {
            // Child 0 of each shown vehicle is its selection border. Its colour is set here, and
            // the click handlers switch it on and off.
            v.CurrentChild.transform.GetChild(0).GetComponent<SpriteRenderer>().color = BorderColor;
        }

        foreach (var v in rightVehicles)
        {
            v.CurrentChild.transform.GetChild(0).GetComponent<SpriteRenderer>().color = BorderColor;
        }

        rndBadVehicle.randomRule.Reset();

        // Input opens only after the board is built. CheckIfMatch closes it again on a correct
        // pair.
        canClick = true;

        PlaySound(fullVehicle.CurrentChild.name);
    }

    private void PlaySound(string name)
    {
        // Everything playing is stopped first, so a new ask or a re-listen does not play over the
        // previous clip.
        _sManager.StopAll();
        _sManager.CleanUp();

        // Clips are looked up by name in the VOICE layer filled in Start, so each clip must share
        // its name with the matching fullVehicle child.
        _sManager.Play(_sManager.getLayerByName("VOICE").getSoundByName(name));
    }

    #region Vehicle event managers
    /// <summary>
    /// Toggles the left selection. A first click selects an item, clicking the selected item
    /// deselects it, and clicking another item moves the border to it. CheckIfMatch runs whenever
    /// something becomes selected, never on a deselect.
    /// </summary>
    private void LeftVehicleClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                if (leftVehicleClicked == null)
                {
                    leftVehicleClicked = target;

                    target.CurrentChild.transform.GetChild(0).gameObject.SetActive(true);
                    CheckIfMatch();
                }
                else
                {
                    if (leftVehicleClicked == target)
                    {
                        //we clicked the same vehicle, deselect it
                        target.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
                        leftVehicleClicked = null;
                    }
                    else
                    {
                        //deactivate old one
                        leftVehicleClicked.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
                        leftVehicleClicked = target;

                        //activate border
                        target.CurrentChild.transform.GetChild(0).gameObject.SetActive(true);
                        CheckIfMatch();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors LeftVehicleClicked for the right row, using rightVehicleClicked.
    /// </summary>
    private void RightVehicleClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                if (rightVehicleClicked == null)
                {
                    rightVehicleClicked = target;
                    target.CurrentChild.transform.GetChild(0).gameObject.SetActive(true);
                    CheckIfMatch();
                }
                else
                {
                    if (rightVehicleClicked == target)
                    {
                        //we clicked the same vehicle, deselect it
                        target.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
                        rightVehicleClicked = null;
                    }
                    else
                    {
                        //deactivate old one
                        rightVehicleClicked.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
                        rightVehicleClicked = target;

                        //activate border
                        target.CurrentChild.transform.GetChild(0).gameObject.SetActive(true);
                        CheckIfMatch();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Judges a pair once both sides are selected. The pair is correct only when both items show
    /// the same child index and that index equals fullVehicle's, for example left 3, right 3, asked
    /// 3. Any other pair plays the bad sound and clears both selections, so the player chooses
    /// again from scratch.
    /// </summary>
    private void CheckIfMatch()
    {
        if (leftVehicleClicked == null || rightVehicleClicked == null)
            return;

        if (leftVehicleClicked.CurrentChildIndex == rightVehicleClicked.CurrentChildIndex &&
            leftVehicleClicked.CurrentChildIndex == fullVehicle.CurrentChildIndex)
        {
            //clicked correct vehicles
            canClick = false;
            Debug.Log("Good click!");
            _goodFXSoundclip.Play();

            //deactivate other vehicles
            for (int i = 0; i < leftVehicles.Length; i++)
            {
                if (leftVehicles[i] != leftVehicleClicked)
                {
                    leftVehicles[i].gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < rightVehicles.Length; i++)
            {
                if (rightVehicles[i] != rightVehicleClicked)
                {
                    rightVehicles[i].gameObject.SetActive(false);
                }
            }

            Instantiate(goodEffect, leftVehicleClicked.transform.position, Quaternion.identity);
            Instantiate(goodEffect, rightVehicleClicked.transform.position, Quaternion.identity);

            // Both tweens use moveTime and arrive together, so only the right one carries the
            // completion callback.
            leftVehicleClicked.transform.DOMove(fullVehicle.transform.position, moveTime).SetEase(Ease.Linear);

            rightVehicleClicked.transform.DOMove(fullVehicle.transform.position, moveTime).SetEase(Ease.Linear).OnComplete(VehicleMoveDone);
        }
        else
        {
            //incorrect answer
            Debug.Log("Bad click!");
            _badFXSoundclip.Play();
            leftVehicleClicked.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
            leftVehicleClicked = null;

            rightVehicleClicked.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
            rightVehicleClicked = null;
        }
    }

    /// <summary>
    /// Runs when the pair has arrived. It hides both pieces and their borders and shows the whole
    /// vehicle. It clears both selections so the next round starts empty, then waits for the full
    /// effect before continuing.
    /// </summary>
    private void VehicleMoveDone()
    {
        Instantiate(poofEffect, fullVehicle.transform.position, Quaternion.identity);

        leftVehicleClicked.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
        rightVehicleClicked.CurrentChild.transform.GetChild(0).gameObject.SetActive(false);
        leftVehicleClicked.gameObject.SetActive(false);
        leftVehicleClicked = null;

        rightVehicleClicked.gameObject.SetActive(false);
        rightVehicleClicked = null;

        fullVehicle.gameObject.SetActive(true);
        _endRoundFXSoundclip.Play();
        // FullEffectDone runs from this effect's ParticleSystemDone event.
        Instantiate(fullEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += FullEffectDone;
    }

    private void FullEffectDone(ParticleSystemEvent target)
    {
        // asked was already counted in DoAsk, so with toAsk 5 the game ends after the fifth
        // round's effect.
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            Die();
            return;
        }
        DoAsk();
    }
    #endregion

    /// <summary>
    /// Replays the asked vehicle's name only while clicks are open, so it does nothing during the
    /// win animation.
    /// </summary>
    private void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                PlaySound(fullVehicle.CurrentChild.name);
            }
        } 
    }
}
