/*
 * Moves a character between three horizontal lanes and reports what it runs into through events.
 * Start attaches a ColliderEventSystem, and its trigger callback reacts to colliders tagged
 * "Obstacle" or "Apple". Init must be called with the apple's transform before the distance check
 * in Update can fire. Update turns a mouse click's height or the up and down arrow keys into a
 * lane change. Once the apple is within range or a hit has happened, input stops being read; the
 * character then glides onto the apple, or the current scene reloads two seconds after the hit.
 */
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.Interface.Navigation;
using UnityEngine;
using UnityEngine.Events;
using IC = SelbeRio.Common.EDUCam;

public class Hedgehog : MonoBehaviour
{
    /// <summary>
    /// При попадание ежа в препятствие
    /// </summary>
    public event UnityAction<Transform> HedgehogHit;
    
    /// <summary>
    /// При попадание ежа в яблоко
    /// </summary>
    public event UnityAction HedgehogAppleCollect;
    
    /// <summary>
    /// Когда ежу показывают яблоко
    /// </summary>
    public event UnityAction HedgehogAppleFound;
    
    /// <summary>
    /// Когда еж нажимает на сторону
    /// </summary>
    public event UnityAction SideClick;
    
    [SerializeField] private Animator _hedgehogAnimator;
    [SerializeField] private GameObject _hitStarsEffect;
    [SerializeField] private float offset = 1.8f;
    [SerializeField] private float moveDuration = 0.5f;
    /// <summary>
    /// Distance in world units between the character and the apple at or below which Update treats
    /// the apple as found.
    /// </summary>
    private float _minAppleDistance = 12;

    /// <summary>
    /// The running lane tween; it is killed before any new movement so two tweens never drive the
    /// position at once.
    /// </summary>
    private Tween moveTween;
    
    private bool _appleCollected;
    private bool _appleFound;
    private bool _hedgehogHit;
    private Transform _apple;
    
    //sideIndex: 1 = top side, 0 = middle, -1 = bottom
    private int _sideIndex;

    private void Start()
    {
        gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += OnHedgehogTrigger;
    }

    public void Init(Transform apple)
    {
        _apple = apple;
        _hedgehogAnimator.Play("walk");
        _hitStarsEffect.SetActive(false);
    }

    private void OnHedgehogTrigger(ColliderEventSystem eventTarget, Collider2D other)
    {
        // After the apple is collected, later contacts are ignored and their objects are not
        // destroyed.
        if (_appleCollected) return;
        if (other.CompareTag("Obstacle"))
        {
            
            Debug.Log("[Hedgehog] Hedgehog hit!");
            _hedgehogHit = true;
            _hedgehogAnimator.Play("hit");
            _hitStarsEffect.SetActive(true);

            HedgehogHit?.Invoke(other.transform);
            // Called by method name as a string, so renaming HedgehogWasHit would silently stop
            // the reload.
            Invoke("HedgehogWasHit", 2);
        }
        else if (other.CompareTag("Apple"))
        {
            Debug.Log("[Hedgehog] Apple collected!");
            _hedgehogAnimator.enabled = false;
            _appleCollected = true;
            HedgehogAppleCollect?.Invoke();
        }
        // Reached for every collider once the apple is not yet collected, including ones with
        // neither tag, so any trigger contact removes the other object.
        Destroy(other.gameObject);
    }

    private void HedgehogWasHit()
    {
        Navigator.getInstance().LoadLevel(Navigator.getInstance().currentScene);
    }

    private void Update()
    {
        if (_appleFound || _hedgehogHit) return;


        var mousePosition = IC.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);


        if (Input.GetMouseButtonDown(0))
        {
            // Example with offset 1.8: a click at world y 2.0 gives side 1, and Move sends the
            // character to y 3.5.
            int side = GetSideFromMousePosition(mousePosition);
            Move(side);
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            ChangeSide(1);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            ChangeSide(-1);
        }

        // _apple stays null until Init runs, so nothing is found before then.
        if (_apple != null && Vector3.Distance(transform.position, _apple.position) <= _minAppleDistance)
        {
            _appleFound = true;
            moveTween?.Kill();
            HedgehogAppleFound?.Invoke();
            // Update returns early from now on, so no lane input can interrupt this one-second
            // move.
            transform.DOMove(_apple.position, 1f).SetEase(Ease.Linear);
        }
    }

    private void ChangeSide(int direction)
    {
        // Example: already on side 1, pressing Up keeps 1, but Move still runs, restarts the tween
        // and fires SideClick.
        _sideIndex = Mathf.Clamp(_sideIndex + direction, -1, 1);
        
        Move(_sideIndex);
    }
    
    private int GetSideFromMousePosition(Vector3 mousePosition)
    {
        if (mousePosition.y <= -offset) return -1;
        if (mousePosition.y >= offset) return 1;
        return 0;
    }

    private void Move(int side)
    {
        _sideIndex = side;
        SideClick?.Invoke();
        moveTween?.Kill();
        // Lane height is 3.5 times the side, giving y values of 3.5, 0 and -3.5.
        float y = 3.5f * side;
        moveTween = transform.DOMoveY(y, moveDuration).SetEase(Ease.OutExpo);
    }
}
