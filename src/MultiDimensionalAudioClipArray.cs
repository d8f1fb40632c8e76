/*
 * A serializable, non-generic MultiDimensionalArray of AudioClip that passes its size straight to
 * the base constructor.
 */
using SelbeRio.Common;
using System;
using UnityEngine;

[Serializable]
public class MultiDimensionalAudioClipArray : MultiDimensionalArray<AudioClip>
{
    public MultiDimensionalAudioClipArray(int size) : base(size)
    {
    }
}
