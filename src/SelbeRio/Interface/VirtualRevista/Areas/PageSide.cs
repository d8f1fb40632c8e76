namespace SelbeRio.Interface.VirtualRevista.Areas
{
    /// <summary>
    /// The page of an open book's spread.
    /// </summary>
    public enum PageSide
    {
        Left,
        Right
    }
}
