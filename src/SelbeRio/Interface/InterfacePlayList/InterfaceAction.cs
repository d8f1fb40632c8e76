using System.Text.RegularExpressions;
using SelbeRio.Interface.CapitolInterface;

namespace SelbeRio.Interface.InterfacePlayList
{
    /// <summary>
    /// One step of a chapter's playlist, e.g. "lesson3" or "game3".
    /// </summary>
    public class InterfaceAction
    {
        public string name;
        public ActionSubType subType;

        public InterfaceAction(string name, ActionSubType subType)
        {
            this.name = name;
            this.subType = subType;
        }

        /// <summary>
        /// Reads the name as Element.tryToResolve reads an element's: "lesson"/"part" is a LESSON,
        /// "game"/"joc" a GAME, and the number at the end (all its digits) the ID.
        /// </summary>
        public IElement parseName()
        {
            string lower = name.ToLower();
            CapElementType type = CapElementType.LESSON;
            if (lower.Contains("game") || lower.Contains("joc"))
            {
                type = CapElementType.GAME;
            }

            Match number = Regex.Match(name, @"\d+$");
            int id = number.Success ? int.Parse(number.Value) : 0;
            return new ElementMetadata(type, id);
        }
    }
}
