/*
 * Runs a round-based emotion quiz. Each round shows one character's big head in black with one
 * emotion, plays a matching voice prompt, and slides in small heads. One small head shows the same
 * character and emotion, and two others are distractors. Start hooks up the clicks, saves the
 * heads' home positions, moves the heads away and calls DoAsk. DoAsk tweens everything home and
 * opens clicks only when that tween ends. A correct click turns the big head white; when its
 * particle effect ends, the game either finishes or slides the heads out and schedules the next
 * DoAsk.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.GameUtil;
using DG.Tweening;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Events;

/// <summary>
/// Escolha a Emoção certa: O Big Bubu abaixa a cabeça, escolher a carinha triste, depois escolher a carinha de Medo, ele levanta a cabeça depois que for escolhida a opção certa no seu pescoço.
/// </summary>
public class ChooseEmotions : CustomMainGameScript {

    /// <summary>
    /// PlaySound looks these up by name in the VOICE layer, so clip names must follow the iris_N /
    /// bubu_N pattern it builds.
    /// </summary>
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _endGameFXClip;
    public AudioClip _badFXClip;
    public float moveTime = 0.7f;
    /// <summary>
    /// asked is incremented at the start of each DoAsk, so with the default 4 the game ends after
    /// the fourth correct answer.
    /// </summary>
    public int toAsk = 4;
    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner bigEffect;
    public ParticleSystemCleaner endGameEffect;
    public Material defaultMaterial;
    public GameObject reListenButton;
    /// <summary>
    /// Its children are the characters; PlaySound treats index 0 as iris and any other index as
    /// bubu.
    /// </summary>
    public ObjectSequence bigHead;
    public ObjectSequence[] bigHeadChildren;
    public ObjectSequence[] smallHeads;
    /// <summary>
    /// Parallel to smallHeads: smallChildrenHeads[i][c] is the emotion sequence for character c
    /// inside small head i.
    /// </summary>
    public MultiDimensionalSpriteArray[] smallChildrenHeads;

    //SoundManager
    SoundManager _sManager;
    private List<SoundClip> _soundClips;
    SoundClip _goodFXSoundclip;
    SoundClip _endGameFXSoundclip;
    SoundClip _badFXSoundclip;

    /// <summary>
    /// Serialized, so a value set in the Inspector replaces the 0 start and changes when toAsk is
    /// reached.
    /// </summary>
    [SerializeField]
    int asked = 0;
    /// <summary>
    /// Gates both head clicks and the replay button; false while heads tween in and after a correct
    /// answer.
    /// </summary>
    bool canClick = false;
    Randomizer rndHead, rndHeadChildren, rndSmallHead;
    int bigHeadIndex, goodChildHeadIndex, correctHeadIndex;
    Vector3[] headOriginalPositions;
    Vector3 bigHeadOriginalPosition;
    /// <summary>
    /// Wrong heads clicked this round; they are ignored until DoAsk builds a new list.
    /// </summary>
    List<ObjectSequence> alreadyClicked;

    void Start() {

        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        //FX
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endGameFXSoundclip = _sManager.addSound(_endGameFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;

        rndHead = new Randomizer(bigHead.children, true);
        // Built from the first character's emotions only, so every character needs at least as
        // many emotion children for the drawn index to be valid.
        rndHeadChildren = new Randomizer(bigHeadChildren[0].children, true);
        rndSmallHead = new Randomizer(smallHeads, true);

        headOriginalPositions = new Vector3[smallHeads.Length];
        for (int i = 0; i < smallHeads.Length; ++i) {
            // The home position must be saved before the head is moved to x = 14, because DoAsk
            // tweens back to these saved positions.
            headOriginalPositions[i] = smallHeads[i].transform.position;

            smallHeads[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += HeadClicked;

            smallHeads[i].transform.position = new Vector3(14, smallHeads[i].transform.position.y, smallHeads[i].transform.position.z);
        }

        bigHeadOriginalPosition = bigHead.transform.position;
        // The big head starts at y = -10, and DoAsk raises it back to its saved position.
        bigHead.transform.position = new Vector3(bigHead.transform.position.x, -10, bigHead.transform.position.z);

        DoAsk();
    }

    private void DoAsk() {
        asked++;

        alreadyClicked = new List<ObjectSequence>();

        //show Bubu
        bigHeadIndex = rndHead.getRandom();
        bigHead.setCurrentChildIndex(bigHeadIndex);
        // Stays black until a correct click turns it white.
        bigHead.CurrentChild.GetComponent<SpriteRenderer>().color = Color.black;

        //show emotion on Bubu
        goodChildHeadIndex = rndHeadChildren.getRandom();
        bigHeadChildren[bigHeadIndex].setCurrentChildIndex(goodChildHeadIndex);
        bigHeadChildren[bigHeadIndex].CurrentChild.GetComponent<SpriteRenderer>().color = Color.black;
        Debug.Log($"asked: {bigHead.CurrentChild.name} {bigHeadChildren[bigHeadIndex].CurrentChild.name}");

        //set right answer head
        correctHeadIndex = rndSmallHead.getRandom();
        // The correct head shows the same character and, through its current child's
        // ObjectSequence, the same emotion index as the big head.
        smallHeads[correctHeadIndex].setCurrentChildIndex(bigHeadIndex);
        smallHeads[correctHeadIndex].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(bigHeadChildren[bigHeadIndex].CurrentChildIndex);

        int wrongHeadIndex = rndSmallHead.getRandom();
        smallHeads[wrongHeadIndex].setCurrentChildIndex(bigHeadIndex);
        int randomEmotions;
        //Se disse medo, ele nao quer a expressao de medo, se disse tristeza, ele nao quer a expressao de tristeza, mas pode usar tanto [2] como [3], se a expressao errada for de Bubu
        if (goodChildHeadIndex == 0 || goodChildHeadIndex == 1) //Medo
        {
            randomEmotions = UnityEngine.Random.Range(2, 4);
        } else { //Tristeza
            randomEmotions = Random.Range(0, 2);
        }
        smallChildrenHeads[wrongHeadIndex][bigHeadIndex].setCurrentChildIndex(randomEmotions);

        //se disse medo, ele nao quer a expressao da Iris, se disse tristeza, ele nao quer a expressao da iris, mas pode usar tanto [2] como [3], se a expressao errada for de Bubu
        wrongHeadIndex = rndSmallHead.getRandom();
        // The second distractor shows the other character, 1 when the big head is 0 and 0
        // otherwise, with any of the four emotions.
        int falseChildrenIndex = bigHeadIndex != 0 ? 0 : 1;
        smallHeads[wrongHeadIndex].setCurrentChildIndex(falseChildrenIndex);
        randomEmotions = Random.Range(0, 4);
        smallChildrenHeads[wrongHeadIndex][falseChildrenIndex].setCurrentChildIndex(randomEmotions);

        for (int i = 0; i < smallHeads.Length; ++i) {
            //reset grayscale
            EDUGrayscale removeThisComponent = smallChildrenHeads[i][smallHeads[i].CurrentChildIndex].CurrentChild.GetComponent<EDUGrayscale>();
            if (removeThisComponent != null) {
                smallChildrenHeads[i][smallHeads[i].CurrentChildIndex].CurrentChild.GetComponent<SpriteRenderer>().material = defaultMaterial;
                Destroy(removeThisComponent);
            }

            smallHeads[i].transform.DOMove(headOriginalPositions[i], moveTime).SetEase(Ease.Linear);
        }
        // Only once the big head is home is rndSmallHead's rule reset and clicking opened.
        bigHead.transform.DOMove(bigHeadOriginalPosition, moveTime).SetEase(Ease.Linear).OnComplete(delegate {
            rndSmallHead.randomRule.Reset();
            canClick = true;
        });

        PlaySound();
    }

    void PlaySound() {
        _sManager.StopAll();
        _sManager.CleanUp();

        // The clip name is built from character and emotion: bigHeadIndex 1 with
        // goodChildHeadIndex 2 gives bubu_3.
        string soundName = $"{(bigHeadIndex == 0 ? "iris_" : "bubu_")}{(goodChildHeadIndex + 1)}";
        _sManager.Play(_sManager.getLayerByName("VOICE").getSoundByName(soundName));
    }

    private void HeadClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target)) {
            int index = System.Array.IndexOf<ObjectSequence>(smallHeads, target);

            if (index == correctHeadIndex) {
                canClick = false;

                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                Instantiate(bigEffect, bigHead.transform.position, Quaternion.identity);

                bigHead.CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;
                bigHeadChildren[bigHeadIndex].CurrentChild.GetComponent<SpriteRenderer>().color = Color.white;

                // The next step is driven by this effect's ParticleSystemDone event, not by a
                // timer.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            } else {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();
                // Grays the emotion sprite currently shown on the clicked head; the next DoAsk
                // removes it.
                smallChildrenHeads[index][smallHeads[index].CurrentChildIndex].CurrentChild.AddComponent<EDUGrayscale>();
                alreadyClicked.Add(target);
            }
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target) {
        if (asked >= toAsk) {
            _endGameFXSoundclip.Play();
            Instantiate(endGameEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += EndGameEffectDone;
        } else {
            // Small heads slide back to x = 14 after a 1.5 s delay, while the big head stays in
            // place.
            foreach (ObjectSequence os in smallHeads)
                os.transform.DOMove(new Vector3(14, os.transform.position.y, os.transform.position.z), moveTime).SetDelay(1.5f).SetEase(Ease.Linear);

            // Called by name, so renaming DoAsk breaks this call without a compile error.
            Invoke("DoAsk", 2f);
        }
    }

    private void EndGameEffectDone(ParticleSystemEvent target) {
        Debug.Log("END GAME GOOD!");

        Die();
    }

    private void ReListenButtonClicked(GameObject target, MouseEventType type) {
        // Replays only while clicks are open, not during the tweens or after a correct answer.
        if (type == MouseEventType.CLICK && canClick) {
            PlaySound();
        }
    }
}
