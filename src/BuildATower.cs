/*
 * Runs a tower-building game. A random tower set is chosen, and its blocks are asked for one at a
 * time by a spoken clip. The player picks the candidate of matching size and shape. Start builds
 * the key-to-clip map and click handlers. DoAsk sets up the tower and AskBlock fills the candidate
 * row for blockIndex. BlockClicked rejects a wrong candidate or drops the correct block into place
 * and moves on. After the last block of the single tower, FullEffectDone ends the game.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

public class BuildATower : CustomMainGameScript
{
    public AudioClip[] _shapeClips;
    public AudioClip _goodFXClip;
    public AudioClip _endRoundFXClip;
    public AudioClip _badFXClip;
    /// <summary>
    /// Clip names handed out in order to the children of candidate slots 0 and 1 in Start. Those
    /// children must follow this order, and together they can hold at most eight children.
    /// </summary>
    private readonly string[] _soundsOriginal = {"cub rosu mare", "cub albastru mare", "cub verde mare", "cub galben mare", "cub rosu mic", "cub albastru mic", "cub verde mic", "cub galben mic" };
    /// <summary>
    /// Maps a key made of a sequence name, " - " and a shape name to the clip to play. AskBlock and
    /// ReListenButtonClicked look keys up here.
    /// </summary>
    private Dictionary<string, string> _shapeSoundsMap = new Dictionary<string, string>();

    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner poofEffect;
    public ParticleSystemCleaner fullEffect;

    public ObjectSequence sets;
    /// <summary>
    /// Tower blocks for each set, read as setBlocks[setIndex][blockIndex] in build order. A block's
    /// name gives its size and its child index gives its shape.
    /// </summary>
    public MultiDimensionalSpriteArray[] setBlocks;
    /// <summary>
    /// Candidate slots. AskBlock treats 0 and 2 as big and 1 and 3 as small, so four slots are
    /// expected.
    /// </summary>
    public ObjectSequence[] blocksToClick;
    /// <summary>
    /// One flag per set, shown when that set's tower is complete.
    /// </summary>
    public GameObject[] flags;

    private bool canClick;
    private int setIndex;

    private Randomizer rndSet;

    private Randomizer rndBlock;
    /// <summary>
    /// Position, in the current tower, of the block being asked.
    /// </summary>
    private int blockIndex;

    public GameObject reListenButton;

    private SoundManager _sManager;
    private SoundClip _goodFXSoundclip;
    private SoundClip _endRoundFXSoundclip;
    private SoundClip _badFXSoundclip;
    /// <summary>
    /// Map key of the block being asked, kept so the re-listen button can replay it.
    /// </summary>
    private string _asked;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _sManager.addSounds(_shapeClips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endRoundFXSoundclip = _sManager.addSound(_endRoundFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;

        rndSet = new Randomizer(sets.children, false);
        // Shapes are drawn from the children of slot 0, so all slots and tower blocks must list
        // their shapes in the same order for the indices to be compared.
        rndBlock = new Randomizer(blocksToClick[0].children, true);

        int count = 0;

        for (int i = 0; i < blocksToClick.Length; i++)
        {
            blocksToClick[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += BlockClicked;
            //set sounds dictionary
            if (i < 2)
            {
                //big/small block name
                string bigSmall = blocksToClick[i].name;

                // Only slots 0 and 1 feed the map, so every tower block must carry one of their
                // names for AskBlock's lookup to succeed.
                foreach (Transform shape in blocksToClick[i].transform)
                {
                    string shapeName = bigSmall + " - " + shape.name;
                    _shapeSoundsMap.Add(shapeName, _soundsOriginal[count]);
                    count++;
                }
            }
            
        }

        DoAsk();
    }

    /// <summary>
    /// Starts the single tower. It picks a set, hides that set's flag, and gives each of its blocks
    /// a random shape before hiding it. The tower then appears only as blocks are found.
    /// </summary>
    private void DoAsk()
    {
        blockIndex = 0;

        setIndex = rndSet.getRandom();
        sets.setCurrentChildIndex(setIndex);
        flags[setIndex].SetActive(false);
        for (int i = 0; i < setBlocks[setIndex].Length; i++)
        {
            setBlocks[setIndex][i].setCurrentChildIndex(rndBlock.getRandom());
            if (setBlocks[setIndex][i].gameObject.activeSelf)
                setBlocks[setIndex][i].gameObject.SetActive(false);
        }

        AskBlock();
    }

    private void AskBlock()
    {
        rndBlock.randomRule.Reset();

        int rightSizeIndex, otherSizeIndex;

        //set correct block indexes
        if (setBlocks[setIndex][blockIndex].name.ToLower().Contains("big"))
        {
            //we need a big block
            rightSizeIndex = Random.Range(0f, 1f) > 0.5f ? 0 : 2;
            // Each size has two possible slots, chosen by coin toss. For example, a small block
            // gives a right slot of 1 or 3 and an other slot of 0 or 2. Both get the asked shape,
            // so only size tells them apart.
            otherSizeIndex = Random.Range(0f, 1f) > 0.5f ? 1 : 3;
        }
        else
        {
            //we need a small block
            rightSizeIndex = Random.Range(0f, 1f) > 0.5f ? 1 : 3;
            otherSizeIndex = Random.Range(0f, 1f) > 0.5f ? 0 : 2;
        }

        // Asked shape index. It is also kept out of the fill shapes below.
        int cachedIndex = (int)setBlocks[setIndex][blockIndex].CurrentChildIndex;
        blocksToClick[rightSizeIndex].setCurrentChildIndex(cachedIndex);
        blocksToClick[otherSizeIndex].setCurrentChildIndex(cachedIndex);

        //set blocks
        int otherShapeIndex;
        for (int i = 0; i < blocksToClick.Length; i++)
        {
            blocksToClick[i].gameObject.SetActive(true);

            //make sure we start with two blocks to each pick
            if (blockIndex < 5)
            {
                //blocks shouldn't repreat, so set only the two correct indices
                blocksToClick[i].setCurrentChildIndex(cachedIndex);
                // For the first five blocks, every slot shows the asked shape and only slots 0 and
                // 1 stay visible, leaving one big choice and one small choice.
                if (i >= 2)
                {
                    blocksToClick[i].gameObject.SetActive(false);
                }
            }
            else
            {
                //populate normally
                if (i == rightSizeIndex || i == otherSizeIndex)
                    continue;

                // From the sixth block on, the two remaining slots get any shape except the asked
                // one.
                do
                {
                    otherShapeIndex = rndBlock.getRandom();
                } while (otherShapeIndex == cachedIndex);

                blocksToClick[i].setCurrentChildIndex(otherShapeIndex);
            }

            //move block tween
            float originalX = blocksToClick[i].transform.position.x;
            // Slides each slot in from x 10 to its own position.
            blocksToClick[i].transform.DOMoveX(originalX, 0.5f).From(10.0f).SetEase(Ease.OutExpo);
        }

        _asked = setBlocks[setIndex][blockIndex].name + " - " + setBlocks[setIndex][blockIndex].CurrentChild.name;
        Debug.Log("Asked block: " + _asked);
        // The key must exist in the map, because a Dictionary indexer throws on a missing key.
        string soundName = _shapeSoundsMap[_asked];
        PlaySound(soundName);

        canClick = true;
    }

    private void BlockClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                // The pick is correct when the slot's name equals the tower block's name ignoring
                // case, which settles size, and its child index equals the block's, which settles
                // shape.
                if (target.name.ToLower() == setBlocks[setIndex][blockIndex].name.ToLower() &&
                    target.CurrentChildIndex == setBlocks[setIndex][blockIndex].CurrentChildIndex)
                {
                    //clicked correct block
                    canClick = false;
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();

                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                    Transform correctBlock = setBlocks[setIndex][blockIndex].transform;

                    correctBlock.gameObject.SetActive(true);
                    //move up tween
                    float originalY = correctBlock.position.y;
                    // Drops the block from y 7 into its place. The game only advances after the
                    // drop, so clicks stay closed while it falls.
                    correctBlock.DOMoveY(originalY, 0.75f).From(7.0f).SetEase(Ease.InOutExpo).OnComplete(() => {
                        blockIndex++;

                        // Once past the last block of this set, the tower is done and its flag
                        // appears.
                        if (blockIndex >= setBlocks[setIndex].Length)
                        {
                            //finished tower
                            flags[setIndex].SetActive(true);
                            _endRoundFXSoundclip.Play();
                            Instantiate(fullEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += FullEffectDone;
                        }
                        else
                        {
                            //deactivate all blocks
                            for (int i = 0; i < blocksToClick.Length; i++)
                            {
                                blocksToClick[i].gameObject.SetActive(false);
                            }

                            // Invoke calls the method by name, so renaming AskBlock means changing
                            // this string too. The one-second pause shows the empty row before the
                            // next ask.
                            Invoke("AskBlock", 1.0f);
                        }
                    });
                }
                else
                {
                    //incorrect answer
                    Debug.Log("Bad click!");
                    _badFXSoundclip.Play();
                    // A wrong slot is hidden so it cannot be picked again for this block. AskBlock
                    // reactivates the slots for the next block.
                    target.gameObject.SetActive(false);
                }
            }
        }
    }

    private void PlaySound(string name)
    {
        _sManager.StopAll();
        _sManager.CleanUp();

        _sManager.Play(_sManager.getLayerByName("VOICE").getSoundByName(name));
    }

    /// <summary>
    /// Only one tower is built per game, so finishing it ends the game.
    /// </summary>
    private void FullEffectDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD!");
        Die();
    }

    /// <summary>
    /// Replays the asked block's clip only while clicks are open.
    /// </summary>
    private void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (canClick)
            {
                PlaySound(_shapeSoundsMap[_asked]);
            }
        }
    }
}
