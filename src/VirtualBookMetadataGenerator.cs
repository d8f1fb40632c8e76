/*
 * Builds page-and-position labels for drawn areas on a two-page spread.
 */
using SelbeRio.Interface.VirtualRevista.Areas;
using SelbeRio.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;

[CreateAssetMenu(fileName = "VirutalBookMetadadaGenerator", menuName = "ScriptableObjects/VirtualBookMetadataGenerator", order = 1)]
public class VirtualBookMetadataGenerator : AbstractMetadataGenerator {
    public override string Generate(DrawnArea area, int leftPageNumber, int indexOnPage) {
        // Right-side areas use the next page, and the index becomes one-based: left page 10, right
        // side, index 0 gives 11_1.
        int pageNumber = area.Side == PageSide.Left ? leftPageNumber : leftPageNumber + 1;
        return $"{pageNumber}_{indexOnPage + 1}";
    }
    public override void Reset() { }
}
