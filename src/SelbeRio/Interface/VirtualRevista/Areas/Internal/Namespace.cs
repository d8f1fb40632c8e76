// SelbeRio.Interface.VirtualRevista.Areas.Internal is imported by VirtualBookMetadataGenerator.cs but nothing in it is used: the empty declaration lets the import resolve.
namespace SelbeRio.Interface.VirtualRevista.Areas.Internal
{
}
