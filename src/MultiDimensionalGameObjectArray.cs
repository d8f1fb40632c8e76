using SelbeRio.Common;
using System;
using UnityEngine;

[Serializable]
public class MultiDimensionalGameObjectArray : MultiDimensionalArray<GameObject>
{
    public MultiDimensionalGameObjectArray(int size) : base(size)
    {
    }
}
