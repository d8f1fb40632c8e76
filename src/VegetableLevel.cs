/*
 * Holds two inspector-set arrays of transforms, one for inside the box and one for outside. Other
 * code reads them through the getters, and only this class can replace them.
 */
using UnityEngine;

public class VegetableLevel : MonoBehaviour
{
    [SerializeField]
    private Transform[] _insideBoxTransforms;
    [SerializeField]
    private Transform[] _outsideBoxTransforms;
    public Transform[] InsideBoxTransforms { get => _insideBoxTransforms; private set => _insideBoxTransforms = value; }
    public Transform[] OutsideBoxTransforms { get => _outsideBoxTransforms; private set => _outsideBoxTransforms = value; }
}
