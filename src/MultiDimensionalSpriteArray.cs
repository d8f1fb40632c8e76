using SelbeRio.Common;
using SelbeRio.Visual;
using System;

/// <summary>
/// An array of ObjectSequences (not sprites, despite the name) for arrays of arrays.
/// </summary>
[Serializable]
public class MultiDimensionalSpriteArray : MultiDimensionalArray<ObjectSequence>
{
    public MultiDimensionalSpriteArray(int size) : base(size)
    {
    }
}
