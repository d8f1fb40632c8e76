// SelbeRio.UnityBridge is imported by some game scripts but nothing in it is used: the empty declaration lets the import resolve.
namespace SelbeRio.UnityBridge
{
}
