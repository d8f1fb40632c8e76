using SelbeRio.Interface.CapitolInterface;

namespace SelbeRio.Interface.InterfacePlayList
{
    /// <summary>
    /// An element's type and number, read from an action's name.
    /// </summary>
    public class ElementMetadata : IElement
    {
        private readonly CapElementType type;
        private readonly int id;

        public ElementMetadata(CapElementType type, int id)
        {
            this.type = type;
            this.id = id;
        }

        public CapElementType getElementType()
        {
            return type;
        }

        public int getElementID()
        {
            return id;
        }
    }
}
