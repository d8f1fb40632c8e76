namespace SelbeRio.Interface.CapitolInterface
{
    /// <summary>
    /// What identifies a chapter element: its type and its number.
    /// </summary>
    public interface IElement
    {
        CapElementType getElementType();
        int getElementID();
    }
}
