/// <summary>
/// The leaf colours, in the order of the Leaves children and the LeavesCollectGame tasks.
/// </summary>
public enum LeavesType
{
    YELLOW = 0,
    RED = 1
}
