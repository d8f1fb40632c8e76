/*
 * Runs a room-sorting game in which an item of a random category is shown and named by voice, and
 * the player clicks the room it belongs in. Start registers the sounds, builds a randomizer for
 * categories and one per category for its items, hooks the rooms and the replay button, and calls
 * DoAsk. A correct RoomClicked scales and moves the shown item onto its slot in the room.
 * ItemMoveDone then reveals the placed room item and plays a poof, and PoofEffectDone asks again
 * until asked reaches toAsk, then calls Die. The category index links itemType, items, rooms,
 * roomItems and _roomsDefinitionsList, so all must share one order.
 */
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Script;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Main;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class RoomsDefinition
{
    public enum RoomType { GARAGE, BATHROOM, BEDROOM, KITCHEN };
    public RoomType MainRoomType;
    public AudioClip[] Clips;

    /// <summary>
    /// Returns the clip whose name equals the given name, or null when none matches.
    /// </summary>
    public AudioClip GetClipByName(string name)
    {
        return Clips.ToList().Find(x => x.name == name);
    }
}

public class ArrangeHouseInterior : CustomMainGameScript
{

    [SerializeField]
    private List<RoomsDefinition> _roomsDefinitionsList = new List<RoomsDefinition>();

    #region INSPECTOR PROPS

    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner poofEffect;
    public GameObject reListenButton;
    public ObjectSequence itemType;
    public ObjectSequence[] items;
    public GameObject[] rooms;
    /// <summary>
    /// Holds one row per category with one hidden placed object per item. The asked item's name
    /// selects its voice clip.
    /// </summary>
    public MultiDimensionalGameObjectArray[] roomItems;
    public float moveTime = 0.5f;
    /// <summary>
    /// DoAsk increments asked before each question and PoofEffectDone checks it after each
    /// placement. With 8, the game ends after the eighth correct answer.
    /// </summary>
    public int toAsk = 8;
    [SerializeField]
    private int asked;
    #endregion
    #region VARIABLES
    bool canClick;
    private int itemTypeIndex;
    private int itemIndex;
    private Randomizer rndItemType;
    private Randomizer[] rndItem;
    private List<GameObject> alreadyClicked;
    private SoundManager _sManager;
    private SoundClip _goodFXSoundclip;
    private SoundClip _endRoundFXSoundclip;
    private SoundClip _badFXSoundclip;
    private SoundClip _currentStuffSoundClip;

    #endregion

    #region UNITY METHODS
    private void Start()
    {
        //setup all sounds for this game
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endRoundFXSoundclip = _sManager.addSound(_endRoundFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        //setup randomizers for later random questions
        rndItemType = new Randomizer(itemType.children, true);
        rndItem = new Randomizer[items.Length];
        for (int i = 0; i < rndItem.Length; i++)
        {
            // Each category gets its own item randomizer, indexed like items.
            rndItem[i] = new Randomizer(items[i].children, true);
        }

        for (int i = 0; i < rooms.Length; i++)
        {
            rooms[i].AddComponent<MouseEventSystem>().MouseEvent += this.RoomClicked;
        }

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += this.ReListenButtonClicked;
        DoAsk();
    }

    #endregion

    #region PRIVATE METHODS

    private void DoAsk()
    {
        asked++;
        alreadyClicked = new List<GameObject>();

        itemTypeIndex = rndItemType.getRandom(false);
        itemType.setCurrentChildIndex(itemTypeIndex);

        itemIndex = rndItem[itemTypeIndex].getRandom(false);
        items[itemTypeIndex].setCurrentChildIndex(itemIndex);

        // Resets the category's shared display object to full size at its local origin, undoing
        // the scale and move from the previous placement.
        items[itemTypeIndex].gameObject.SetActive(true);
        items[itemTypeIndex].transform.localScale = Vector3.one;
        items[itemTypeIndex].transform.localPosition = Vector3.zero;


        Debug.Log("Item asked: " + roomItems[itemTypeIndex][itemIndex].name);
        // A sound is registered each question from the clip named like the asked room item, so
        // that category's definition must contain a clip with exactly that name.
        _currentStuffSoundClip = _sManager.addSound(_roomsDefinitionsList[itemTypeIndex].GetClipByName(roomItems[itemTypeIndex][itemIndex].name));
        _currentStuffSoundClip.Play();

        canClick = true;
    }


    #region EVENT EMITTERS HANDLERS

    private void RoomClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            // A room is correct only when its index in rooms equals the asked category index.
            if (Array.IndexOf(rooms, target) == itemTypeIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                // Stops the item's voice so it does not overlap the success sound.
                _sManager.StopAll();
                _goodFXSoundclip.Play();

                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                // Scale and move run in parallel for moveTime, and only the move's completion
                // continues the round through ItemMoveDone.
                items[itemTypeIndex].transform.DOScale(Vector3.one * 0.5f, moveTime).SetEase(Ease.Linear);
                items[itemTypeIndex].transform.DOMove(roomItems[itemTypeIndex][itemIndex].transform.position, moveTime).SetEase(Ease.Linear).OnComplete(ItemMoveDone);
            }
            else
            {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();
                alreadyClicked.Add(target);
            }
        }
    }

    private void ItemMoveDone()
    {
        // Shows the placed room object in place of the moving item, which is hidden.
        roomItems[itemTypeIndex][itemIndex].SetActive(true);
        items[itemTypeIndex].gameObject.SetActive(false);
        _endRoundFXSoundclip.Play();
        Instantiate(poofEffect, roomItems[itemTypeIndex][itemIndex].transform.position, Quaternion.identity).ParticleSystemDone += this.PoofEffectDone;
    }

    private void PoofEffectDone(ParticleSystemEvent target)
    {
        // Ends the game once the question count reaches toAsk; otherwise the next item is asked.
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            this.Die();
        }
        else
        {
            DoAsk();
        }
    }

    private void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        // Replay is skipped while the item's clip is already playing, so repeated clicks do not
        // restart it.
        if (type == MouseEventType.CLICK && canClick && !_sManager.IsPlaying(_currentStuffSoundClip))
        {
            _currentStuffSoundClip.Play();
        }
    }
    #endregion

    #endregion
}
