/*
 * Names an area by its page number and then its place, counted from one: left-side areas take page
 * 4, right-side areas take page 5, and place index 2 becomes 3.
 */
using SelbeRio.Interface.VirtualRevista.Areas;
using UnityEngine;
using Xunit;

namespace Tests.Settings
{
    public class MetadataGeneratorTests
    {
        [Fact]
        public void AnAreaIsNamedByItsPageAndItsPlaceOnThePage()
        {
            VirtualBookMetadataGenerator generator = ScriptableObject.CreateInstance<VirtualBookMetadataGenerator>();
            Assert.Equal("4_1", generator.Generate(new DrawnArea(PageSide.Left), 4, 0));
            Assert.Equal("5_3", generator.Generate(new DrawnArea(PageSide.Right), 4, 2));
        }
    }
}
