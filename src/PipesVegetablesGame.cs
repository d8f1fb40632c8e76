/*
 * Runs the pipe puzzle. Each round instantiates the next PipePath prefab, which hides one pipe,
 * and slides in loose pieces, one of which matches the hidden shape. CreatePipeGame runs as a
 * coroutine from Start, and again from OnFade while the screen is covered. OnPipeClick checks a
 * piece against MissingPipeIndex; the right piece flies into place, shows the water and starts the
 * full effect, whose end calls EffectComplete. _missingPipeFound locks input from a correct click
 * until the fade clears.
 */
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PipesVegetablesGame : CustomMainGameScript
{
    [SerializeField]
    private int toAsk = 5;

    [SerializeField]
    private AudioClip _goodFXClip;
    [SerializeField]
    private AudioClip _badFXClip;
    [SerializeField]
    private AudioClip _levelFinishClip;

    [SerializeField]
    private ParticleSystemCleaner _goodEffect;
    [SerializeField]
    private ParticleSystemCleaner _badEffect;
    [SerializeField]
    private ParticleSystemCleaner _fullEffect;

    [SerializeField]
    private ObjectSequence _pipePrefab;
    [SerializeField]
    private Transform[] _pipePieceSpawnTransforms;
    [SerializeField]
    private PipePath[] _pipePaths;

    private int asked = 0;
    /// <summary>
    /// Indexes the _pipePaths entry for the next round; it advances after each build.
    /// </summary>
    private int _currentPipePath;
    private PipePath _pipePath;

    private Randomizer _pipePieceRandomnes;

    private bool _missingPipeFound = false;

    private FadeScreen _fadeScreen;
    
    private SoundManager _sManager;
    private SoundClip _goodFXSoundClip;
    private SoundClip _badFXSoundClip;
    private SoundClip _levelFinishSoundClip;
    private List<ObjectSequence> _spawnedPipes;

    // Start is called before the first frame update
    void Start()
    {
        //SOUND Init
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundClip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundClip = _sManager.addSound(_badFXClip, "SFX");
        _levelFinishSoundClip = _sManager.addSound(_levelFinishClip, "SFX");

        _fadeScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        _fadeScreen.FadeEvent += OnFade;

        StartCoroutine(CreatePipeGame());
    }

    private void ClearPipeGame()
    {
        DestroyPipePath();
        DestroySpawnedPipes();
    }

    private void DestroyPipePath()
    {
        if(_pipePath != null)
            Destroy(_pipePath.gameObject);
    }

    /// <summary>
    /// The null check is needed because wrongly chosen pieces are destroyed as soon as they are
    /// clicked.
    /// </summary>
    private void DestroySpawnedPipes()
    {
        if(_spawnedPipes != null && _spawnedPipes.Count > 0){
            foreach(var pipe in _spawnedPipes){
                if(pipe != null)
                    Destroy(pipe.gameObject);
            }
        }
        
        _spawnedPipes = new List<ObjectSequence>();
    }

    private IEnumerator CreatePipeGame()
    {
        ClearPipeGame();
        yield return new WaitForSeconds(1f);

        //1. Randomize the pipe pieces
        _pipePieceRandomnes = new Randomizer(1, 6);

        //2. Init Pipe path
        _pipePath = Instantiate(_pipePaths[_currentPipePath], transform);
        
        // Blocking the missing shape keeps decoy pieces from being a second correct answer.
        _pipePieceRandomnes.randomRule.addBlock(_pipePath.Init());

        //3. Bring the pipe pieces
        ArrayUtils.randomize(ref _pipePieceSpawnTransforms);
        // The spawn points are shuffled first, so slot 0, which always gets the correct piece,
        // lands on a different point each round.
        for (int i = 0; i < _pipePieceSpawnTransforms.Length; i++)
        {
            var spawnItem = _pipePieceSpawnTransforms[i];

            ObjectSequence pipeObj = Instantiate(_pipePrefab, spawnItem);
            _spawnedPipes.Add(pipeObj);
            // Each piece is parented to its spawn point and slides in on local X from 5.25 to 0,
            // starting 0.1 s after the one before.
            pipeObj.transform.localPosition = Vector3.zero;

            pipeObj.transform.DOLocalMoveX(0, 0.5f).SetDelay(i * .1f).From(5.25f).SetEase(Ease.OutExpo);

            // Randomize the pipe
            
            pipeObj.setCurrentChildIndex(
                i == 0 ? _pipePath.MissingPipeIndex : _pipePieceRandomnes.getRandom()
            );
            
            // SequenceMouseEvent hands OnPipeClick the ObjectSequence itself, so the piece's index
            // can be read directly.
            pipeObj.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnPipeClick;
        }
        
        // Both counters advance when a round is built, not when it is solved.
        _currentPipePath++;
        asked++;
    }

    #region Callback
    /// <summary>
    /// With toAsk at 5, the fifth build sets asked to 5, so the effect after solving that round
    /// calls Die.
    /// </summary>
    private void EffectComplete(ParticleSystemEvent target)
    {
        if(asked >= toAsk){
            Debug.Log("END GAME GOOD!");
            Die();
        }
        else
            _fadeScreen.FadeInOut(0.7f, 0.5f);
    }

        // FADE STUFF Callback
    private void OnFade(FadeScreen target, FadeState state)
    {
        if (state == FadeState.INVISIBLE)
        {
            // Input reopens only after the fade has revealed the new round.
            _missingPipeFound = false;
        }
        else if (state == FadeState.VISIBLE)
        {
            StartCoroutine(CreatePipeGame());
        }
    }
    
    #endregion Callback

    private void OnPipeClick(ObjectSequence target, MouseEventType type){
        if (type == MouseEventType.MOUSE_CLICK && !_missingPipeFound)
        {
            // Each piece answers only one click; a wrong piece is destroyed right after.
            target.GetComponent<SequenceMouseEvent>().MouseEvent -= OnPipeClick;

            // Pieces match by shape index, not by identity, so any piece showing that index counts
            // as correct.
            if (target.CurrentChildIndex == _pipePath.MissingPipeIndex)
            {
                Debug.Log("GOOD!");
                _missingPipeFound = true;

                _goodFXSoundClip.Play();
                target.transform.DOMove(
                        _pipePath.MissingPipeTransform.position,
                        1
                    ).SetEase(Ease.OutExpo).OnComplete(
                        () =>
                        {
                            _levelFinishSoundClip.Play();
                            // The red marker is hidden and the water shown only after the piece
                            // reaches the gap.
                            _pipePath.MissingPipeTransform.gameObject.SetActive(false);
                            _pipePath.WaterEffect.SetActive(true);
                            Instantiate(_fullEffect, Vector3.zero, transform.rotation).ParticleSystemDone += EffectComplete;
                        }
                    );
                }
                else
                {
                    _badFXSoundClip.Play();
                    Instantiate(_badEffect, target.transform.position, transform.rotation);
                    Destroy(target.gameObject);
                Debug.Log("BAD!");
                }
            }
        }
}
