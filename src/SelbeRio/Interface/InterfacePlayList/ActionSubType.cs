namespace SelbeRio.Interface.InterfacePlayList
{
    /// <summary>
    /// VISUAL actions have an element on the chapter screen; NON_VISUAL ones may be skipped by it.
    /// </summary>
    public enum ActionSubType
    {
        VISUAL,
        NON_VISUAL
    }
}
