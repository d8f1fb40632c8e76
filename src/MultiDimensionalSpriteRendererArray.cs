using SelbeRio.Common;
using System;
using UnityEngine;

[Serializable]
public class MultiDimensionalSpriteRendererArray : MultiDimensionalArray<SpriteRenderer>
{
    public MultiDimensionalSpriteRendererArray(int size) : base(size)
    {
    }
}
