/*
 * Runs a color quiz. Each round shows a white big balloon, a voice prompt names a color, and the
 * player must click the matching color button. Rounds alternate between two balloon types, each
 * tied to one child. A correct click tints the big balloon, shrinks it and flies it onto that
 * child's next small balloon slot, which is then shown in the same color. The tween's completion,
 * not the click, advances the game through CheckIfEnd, which either plays the end effect and calls
 * Die or schedules the next DoAsk.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.GameUtil;
using DG.Tweening;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Events;

/// <summary>
/// Pinte o Balão com a cor correta: Selecionar a Cor corretas das Cores que o Big Baloon pedir até que os 2 balões de todos personagens estejam colorido
/// e estourados, observar que cada personagem tem a sua cor certa.
/// </summary>
public class ColorizeBallons : CustomMainGameScript {

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _endGameFXClip;
    public AudioClip _badFXClip;
    public float moveTime = 0.6f;
    /// <summary>
    /// Rounds alternate between the two balloon types, so the default 6 gives each type three
    /// rounds and three small balloon slots to fill.
    /// </summary>
    public int toAsk = 6;
    public ParticleSystemCleaner goodEffect;
    public ParticleSystemCleaner endGameEffect;
    public GameObject reListenButton;
    public ObjectSequence bigBaloon;
    public SpriteRenderer[] bigBaloonRenderers;
    /// <summary>
    /// smallBaloons[t][n] is the n-th small balloon of type t; smallBaloonRenderers must follow the
    /// same layout.
    /// </summary>
    public MultiDimensionalGameObjectArray[] smallBaloons;
    public MultiDimensionalSpriteRendererArray[] smallBaloonRenderers;
    /// <summary>
    /// Indexed by balloon type; each one's current child index follows how many balloons that type
    /// has filled.
    /// </summary>
    public ObjectSequence[] children;
    public GameObject[] colorButtons;
    /// <summary>
    /// Parallel to colorButtons: the index drawn from colors picks the correct button, and that
    /// button's name is the voice clip to play.
    /// </summary>
    public Color[] colors;

    //SoundManager
    SoundManager _sManager;
    SoundClip _goodFXSoundclip;
    SoundClip _endGameFXSoundclip;
    SoundClip _badFXSoundclip;

    [SerializeField]
    int asked = 0;
    bool canClick = false;
    int baloonTypeIndex;
    /// <summary>
    /// Per-type count of filled small balloons, used as the next slot index.
    /// </summary>
    int[] childrenBaloonIndexes;
    Randomizer rndColor;
    int currentColorIndex;
    List<GameObject> alreadyClicked;


    void Start() {

        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _sManager.addSounds(_clips, "VOICE");
        //FX
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _endGameFXSoundclip = _sManager.addSound(_endGameFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        rndColor = new Randomizer(colors, true);

        reListenButton.AddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;

        for (int i = 0; i < colorButtons.Length; i++)
            colorButtons[i].gameObject.AddComponent<MouseEventSystem>().MouseEvent += ColorButtonClicked;

        for (int i = 0; i < smallBaloons.Length; ++i) {
            for (int k = 0; k < smallBaloons[i].Length; ++k) {
                // Small balloons stay hidden until a correct answer fills them.
                smallBaloons[i][k].SetActive(false);
            }
        }

        // DoAsk flips this before use, so the first round uses the other type and rounds then
        // alternate.
        baloonTypeIndex = Random.Range(0, 2);
        childrenBaloonIndexes = new int[children.Length];
        for (int i = 0; i < childrenBaloonIndexes.Length; ++i) {
            childrenBaloonIndexes[i] = 0;
        }

        DoAsk();
    }

    private void DoAsk() {
        asked++;

        alreadyClicked = new List<GameObject>();

        baloonTypeIndex = baloonTypeIndex == 0 ? 1 : 0;
        bigBaloon.setCurrentChildIndex(baloonTypeIndex);
        // Undoes what the previous correct click did to the big balloon: hiding, tinting, moving
        // and shrinking.
        if (!bigBaloon.gameObject.activeSelf)
            bigBaloon.gameObject.SetActive(true);

        if (bigBaloonRenderers[baloonTypeIndex].color != Color.white)
            bigBaloonRenderers[baloonTypeIndex].color = Color.white;
        if (bigBaloon.transform.position != Vector3.zero)
            bigBaloon.transform.position = Vector3.zero;
        if (bigBaloon.transform.localScale != Vector3.one)
            bigBaloon.transform.localScale = Vector3.one;

        currentColorIndex = rndColor.getRandom();

        Debug.Log($"Color asked: {colorButtons[currentColorIndex].name}");

        // Clicks open at once here, since nothing tweens in at the start of a round.
        canClick = true;
        PlaySound();
    }
    void PlaySound() {
        _sManager.StopAll();
        _sManager.CleanUp();
        _sManager.Play(_sManager.getLayerByName("VOICE").getSoundByName(colorButtons[currentColorIndex].name));
    }

    private void ColorButtonClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target)) {
            int index = System.Array.IndexOf<GameObject>(colorButtons, target);

            if (index == currentColorIndex) {
                canClick = false;

                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                bigBaloonRenderers[baloonTypeIndex].color = colors[currentColorIndex];

                // Shrinks to 0.4 over moveTime, then after a 2 s delay flies to the next empty
                // slot of this type.
                bigBaloon.transform.DOScale(Vector3.one * .4f, moveTime).SetEase(Ease.Linear);
                bigBaloon.transform.DOMove(smallBaloons[baloonTypeIndex][childrenBaloonIndexes[baloonTypeIndex]].transform.position, moveTime).SetDelay(2f).SetEase(Ease.Linear).OnComplete(delegate {

                    bigBaloon.gameObject.SetActive(false);

                    // Example: type 1 with count 0 shows smallBaloons[1][0] in the chosen color,
                    // raises the count to 1 and sets children[1] to child 1.
                    smallBaloons[baloonTypeIndex][childrenBaloonIndexes[baloonTypeIndex]].SetActive(true);
                    smallBaloonRenderers[baloonTypeIndex][childrenBaloonIndexes[baloonTypeIndex]].color = colors[currentColorIndex];
                    childrenBaloonIndexes[baloonTypeIndex]++;
                    children[baloonTypeIndex].setCurrentChildIndex(childrenBaloonIndexes[baloonTypeIndex]);

                    CheckIfEnd();
                });
            } else {
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();
                // The button stays ignored until DoAsk starts a new list.
                alreadyClicked.Add(target);
            }
        }
    }

    private void CheckIfEnd() {
        if (asked >= toAsk) {
            _endGameFXSoundclip.Play();
            Instantiate(endGameEffect, Vector3.zero, Quaternion.identity).ParticleSystemDone += EndGameEffectDone;
        } else {
            // Called by name, so renaming DoAsk breaks this call without a compile error.
            Invoke("DoAsk", moveTime);
        }
    }

    private void EndGameEffectDone(ParticleSystemEvent target) {
        Debug.Log("END GAME GOOD!");

        Die();
    }

    private void ReListenButtonClicked(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK && canClick) {
            PlaySound();
        }
    }
}
