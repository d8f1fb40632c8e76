/*
 * Drives one moving leaf that can be clicked and then sent into a box. Init picks one of two leaf
 * kinds from the index parity, shows a random variant, wires the click, and tweens the object
 * along a path, destroying it when the path ends. A click stops the path tween and raises
 * LeavesClick with the kind and this instance. After that, JumpToBox moves the leaf and raises
 * OnLeavesDestroy just before destroying it.
 */
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.Script;
using SelbeRio.Visual;
using Main.Utils.Audio;
using UnityEngine;
using UnityEngine.Events;

public class Leaves : ObjectSequence
{
    /// <summary>
    /// Cleared on the first click, so each leaf raises LeavesClick at most once.
    /// </summary>
    public bool IsClickable { get; set; } = true;
    [SerializeField]
    private float _jumPower;
    [SerializeField]
    private float _jumpDuration;
    [SerializeField]
    private Ease _jumpEaseType;

    private LeavesType _leaveType;
    public event UnityAction<LeavesType, Leaves> LeavesClick;

    private Tween _tween;
    public event UnityAction OnLeavesDestroy;

    public void Init(Vector3[] path, float duration, int leavesIndex)
    {
        // Even indices use child 0 and odd indices use child 1. CurrentChildIndex is later cast to
        // LeavesType, so the enum values must match this child order.
        setCurrentChildIndex(leavesIndex % 2 == 0 ? 0 : 1);
        var leafObj = CurrentChild.GetComponent<ObjectSequence>();
        leafObj.setRandomCurrentChildIndex();

        // The handler is attached to the shown variant, not to this object.
        leafObj.CurrentChild.AddComponent<MouseEventSystem>().MouseEvent += this.OnLeavesClick;
        
        _leaveType = (LeavesType)CurrentChildIndex;
        _tween = transform.DOPath(path, duration, PathType.CatmullRom, PathMode.TopDown2D).SetEase(Ease.Linear).OnComplete(delegate
        {
            _tween.Kill();
            Destroy(this.gameObject);
        });

    }

    /// <summary>
    /// Stops the path tween if one was started and destroys the leaf without raising any event.
    /// </summary>
    public void Kill()
    {
        if (_tween != null)
            _tween.Kill();

        Destroy(this.gameObject);
    }

    private void OnLeavesClick(GameObject target, MouseEventType type)
    {
        if(type  == MouseEventType.CLICK && IsClickable)
        {
            _tween?.Kill();
            Debug.Log($"Clicked on {_leaveType}");
            IsClickable = false;
            LeavesClick?.Invoke(_leaveType, this);
        }        
    }

    public void JumpToBox(Transform box)
    {
        transform.DOJump(box.position, _jumPower, 1, _jumpDuration, false).SetEase(_jumpEaseType).OnComplete(delegate 
        {
            OnLeavesDestroy?.Invoke();
            Destroy(this.gameObject);
        });
    }
}
