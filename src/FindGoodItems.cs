/*
 * Runs a sorting game in which a voice clip names an item type and the player must click every
 * item of that type among distractors in a randomly chosen scene. Start registers the sounds,
 * builds randomizers for scenes and item types, hooks the replay button and calls DoAsk. DoAsk
 * picks a scene and a type, fills the good slots with random variants of that type and the bad
 * slots with other types, attaches click handlers and plays the type's clip. GoodItemClick
 * outlines each found item. Once all are found, it hides the bad items, shows the scene's shape
 * and plays the full effect, whose completion either asks again or calls Die.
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
using System.Collections.Generic;

public class FindGoodItems : CustomMainGameScript
{
    #region INSPECTOR PROPS

    /// <summary>
    /// Indexed by item type, so _soundClips[goodItemTypeIndex] names the asked type.
    /// </summary>
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner fullEffect;
    public GameObject reListenButton;
    /// <summary>
    /// Each child is a scene. setIndex selects both the child and the matching row in goodItems,
    /// badItems and shapes.
    /// </summary>
    public ObjectSequence set;
    /// <summary>
    /// Holds one row per scene. Each slot's children are item types, and each type child holds an
    /// ObjectSequence of visual variants.
    /// </summary>
    public MultiDimensionalSpriteArray[] goodItems;
    public MultiDimensionalSpriteArray[] badItems;
    /// <summary>
    /// A per-scene object that is hidden when the scene is asked and shown once all its good items
    /// are found.
    /// </summary>
    public GameObject[] shapes;
    #endregion
    #region VARIABLES
    bool canClick;
    private int setIndex;
    private int goodItemTypeIndex;
    /// <summary>
    /// Counts correct clicks in the current scene and is compared with the number of good slots.
    /// </summary>
    private int goodItemsFound;
    private Randomizer rndSet;
    private Randomizer rndItemType;
    private Randomizer rndBadItemType;
    /// <summary>
    /// Only BadItemClick reads this list, so each wrong item plays the bad sound once per question.
    /// </summary>
    private List<ObjectSequence> alreadyClicked;
    private SoundManager _sManager;
    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _endRoundFXSoundclip;
    private SoundClip _badFXSoundclip;
    /// <summary>
    /// Maps each found good item to the outline object created for it.
    /// </summary>
    private Dictionary<ObjectSequence, GameObject> _targetsMap = new Dictionary<ObjectSequence, GameObject>(); 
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
        this.rndSet = new Randomizer(this.set.children, false);
        // Both type randomizers are built from the first good slot of the first scene, so every
        // slot in every scene must list item types in the same order as _clips.
        this.rndItemType = new Randomizer(this.goodItems[0][0].children, true);
        this.rndBadItemType = new Randomizer(this.goodItems[0][0].children, true);

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += this.ReListenButtonClicked;

        DoAsk();
    }

    #endregion

    #region PRIVATE METHODS

    private void DoAsk()
    {
        
        goodItemsFound = 0;
        alreadyClicked = new List<ObjectSequence>();
        // A new scene is picked for every question. FullEffectDone ends the game once this
        // randomizer reports none left.
        setIndex = rndSet.getRandom(false);
        set.setCurrentChildIndex(setIndex);

        if (shapes[setIndex].activeSelf)
        {
            shapes[setIndex].SetActive(false);
        }
       
            //setup good item
            goodItemTypeIndex = rndItemType.getRandom(false);
        Randomizer rndElement = null;
        int otherItemTypeIndex;
        Randomizer rndOtherElement = null;
        for (int j = 0; j < goodItems[setIndex].Length; j++)
        {
            goodItems[setIndex][j].setCurrentChildIndex(goodItemTypeIndex);
            var currItem = goodItems[setIndex][j].CurrentChild.GetComponent<ObjectSequence>();
            // One variant randomizer is created per question from the first good slot and shared
            // by the rest, so it relies on every slot of this type having the same number of
            // variants.
            if (rndElement == null)
            {
                rndElement = new Randomizer(currItem.children, true);
                Debug.Log("Item type asked: " + goodItems[setIndex][j].CurrentChild.name);
            }
            currItem.setCurrentChildIndex(rndElement.getRandom(false));
            goodItems[setIndex][j].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += this.GoodItemClick;
        }
        
        
        //build the bad items
        for (int j = 0; j < badItems[setIndex].Length; j++)
        {
            // Draws types until one differs from the asked type, so bad items never show the asked
            // type. This needs at least two types to finish.
            do
            {
                otherItemTypeIndex = rndBadItemType.getRandom(false);
            }
            while (otherItemTypeIndex == goodItemTypeIndex);

            badItems[setIndex][j].setCurrentChildIndex(otherItemTypeIndex);
            var currItem = badItems[setIndex][j].CurrentChild.GetComponent<ObjectSequence>();
            if(rndOtherElement == null)
            {
                // Built from the first bad slot's drawn type and shared by the other bad slots.
                rndOtherElement = new Randomizer(currItem.children, true);
            }
            currItem.setCurrentChildIndex(rndOtherElement.getRandom(false));
            badItems[setIndex][j].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += this.BadItemClick;
        }
        
        // The asked type's clip is played directly, and canClick is set only afterwards.
        _soundClips[goodItemTypeIndex].Play();
        
        canClick = true;
    }

    #region EVENT EMITTERS HANDLERS
    GameObject _outline;
    private void GoodItemClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            // If the item already has an outline, the click removes the outline and takes the item
            // back off the found count.
            if (_targetsMap.ContainsKey(target) && _targetsMap[target] != null)
            {
                Destroy(_targetsMap[target]);
                _targetsMap.Remove(target);
                goodItemsFound--;
            }
            else
            {
                // Cleared for the duration of the click and restored in the branch where the scene
                // is not yet finished.
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                // Detaching this handler means a click on the same item is not counted again.
                target.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= this.GoodItemClick;
                goodItemsFound++;
                alreadyClicked.Add(target);
                _targetsMap.Add(target, CreateOutline(target));

                // For example, with 3 good slots the third correct click brings goodItemsFound to
                // 3 and finishes the scene.
                if (goodItemsFound >= goodItems[setIndex].Length)
                {
                    for (int j = 0; j < badItems[setIndex].Length; j++)
                    {
                        badItems[setIndex][j].gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= this.BadItemClick;
                        // Hides the distractors and removes their handlers before the shape is
                        // revealed.
                        badItems[setIndex][j].gameObject.SetActive(false);
                    }

                    shapes[setIndex].SetActive(true);

                    _endRoundFXSoundclip.Play();
                    Instantiate(fullEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += this.FullEffectDone;
                }
                else {
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                    canClick = true;
                }
            }
        }
    }

    private GameObject CreateOutline(ObjectSequence target)
    {
        // Takes the visible variant of the clicked item's current type.
        GameObject child = target.CurrentChild.GetComponent<ObjectSequence>().CurrentChild;
        GameObject cloneObj = Instantiate(child, child.transform);
        // The clone is a child of the original and sized to 108 percent. Painted black at sorting
        // order -1, it can show as a dark rim around the item.
        cloneObj.transform.localScale = new Vector3(1.08f, 1.08f, 0);
        SpriteRenderer outlineSpriteRenderer = cloneObj.GetComponent<SpriteRenderer>();
        outlineSpriteRenderer.color = Color.black;
        outlineSpriteRenderer.sortingOrder = -1;
        return cloneObj;
    }
    
    private void BadItemClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            Debug.Log("Bad click!");
            _badFXSoundclip.Play();
            alreadyClicked.Add(target);
        }
    }

    private void FullEffectDone(ParticleSystemEvent target)
    {
        // The game ends once the scene randomizer has nothing left; otherwise a new scene is
        // asked.
        if (!rndSet.randomRule.hasNumbersLeft())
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
        // Replay is skipped while the clip is already playing, so repeated clicks do not restart
        // it.
        if (type == MouseEventType.CLICK && canClick && !_sManager.IsPlaying(_soundClips[goodItemTypeIndex]))
        {
            _soundClips[goodItemTypeIndex].Play();
        }
    }
    #endregion

    #endregion
}
