namespace SelbeRio.Interface.VirtualRevista.Areas
{
    /// <summary>
    /// An area drawn on a page of the virtual book.
    /// </summary>
    public class DrawnArea
    {
        public DrawnArea(PageSide side)
        {
            Side = side;
        }

        public PageSide Side { get; }
    }
}
