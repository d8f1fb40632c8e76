using UnityEngine;

namespace SelbeRio.Interface.VirtualRevista.Areas
{
    /// <summary>
    /// Makes the metadata text of an area drawn in the virtual book.
    /// </summary>
    public abstract class AbstractMetadataGenerator : ScriptableObject
    {
        public abstract string Generate(DrawnArea area, int leftPageNumber, int indexOnPage);

        public abstract void Reset();
    }
}
