// Main.Utils.Audio is imported by Leaves.cs but nothing in it is used: the empty declaration lets the import resolve.
namespace Main.Utils.Audio
{
}
