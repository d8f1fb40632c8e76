/*
 * Picks one pipe of a pipe path to be the missing piece and shows the red pipe child in its place.
 * Init must run before MissingPipeIndex or MissingPipeTransform is read; PipesVegetablesGame calls
 * it right after instantiating the path.
 */
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using System.Collections.Generic;
using UnityEngine;

public class PipePath : MonoBehaviour
{
    /// <summary>
    /// The child index shown on the pipe chosen as missing.
    /// </summary>
    private readonly int _redPipeIndex = 7;

    public GameObject WaterEffect;

    private int _missingPipeIndex = 0;
    
    private Randomizer _missingPipeRandomnes;
    private List<ObjectSequence> _pathPipes;
    private Transform _missingPipeTransform;
    public int MissingPipeIndex { get => _missingPipeIndex; private set => _missingPipeIndex = value; }
    public Transform MissingPipeTransform { get => _missingPipeTransform; private set => _missingPipeTransform = value; }

    public int Init(){
        _pathPipes = new List<ObjectSequence>();
        foreach(Transform trans in this.transform){
            var objSeq = trans.GetComponent<ObjectSequence>();

            // Only direct children whose current index is from 1 to 6 are candidates; index 0 and
            // the red index or higher are skipped.
            if(objSeq != null && objSeq.CurrentChildIndex > 0 && objSeq.CurrentChildIndex < _redPipeIndex)
                _pathPipes.Add(objSeq);
        }

        // Settting the missing index
        _missingPipeRandomnes = new Randomizer(_pathPipes);
        // The shape index is read before the pipe is turned red. getLastBlock gives back the
        // position just drawn, so the stored transform and the recolor both refer to that same
        // pipe.
        _missingPipeIndex = (int)_pathPipes[_missingPipeRandomnes.getRandom()].CurrentChildIndex;
        _missingPipeTransform = _pathPipes[_missingPipeRandomnes.randomRule.getLastBlock()].transform;
        _pathPipes[_missingPipeRandomnes.randomRule.getLastBlock()].setCurrentChildIndex(_redPipeIndex);
        
        return _missingPipeIndex;
    }
}
