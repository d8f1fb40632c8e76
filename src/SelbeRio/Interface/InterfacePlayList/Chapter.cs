using System.Collections.Generic;
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Interface.Navigation;

namespace SelbeRio.Interface.InterfacePlayList
{
    /// <summary>
    /// A chapter's playlist and how far it has been played.
    /// </summary>
    public class Chapter
    {
        /// <summary>
        /// 1-based, as in the scene and sound names ("cap1game3", "c1i3").
        /// </summary>
        public int chapterNumber { get; private set; }

        /// <summary>
        /// How many actions have been started: CurrentAction is the one at currentIndex - 1.
        /// </summary>
        public int currentIndex { get; private set; }

        /// <summary>
        /// The action started last; null before the first.
        /// </summary>
        public InterfaceAction CurrentAction { get; private set; }

        private readonly List<InterfaceAction> actions = new List<InterfaceAction>();

        public Chapter(int chapterNumber)
        {
            this.chapterNumber = chapterNumber;
        }

        internal void addAction(InterfaceAction action)
        {
            actions.Add(action);
        }

        public InterfaceAction getActionAt(int index)
        {
            if (index < 0 || index >= actions.Count)
            {
                return null;
            }
            return actions[index];
        }

        /// <summary>
        /// Makes the next action current; false when there is none.
        /// </summary>
        public bool NextAction()
        {
            if (currentIndex >= actions.Count)
            {
                return false;
            }
            CurrentAction = actions[currentIndex];
            currentIndex++;
            return true;
        }

        /// <summary>
        /// Makes current the action whose name gives the element's type and ID.
        /// </summary>
        public void setCurrentActionFromElement(Element element)
        {
            for (int i = 0; i < actions.Count; i++)
            {
                if (element.isSameElementMetadata(actions[i].parseName()))
                {
                    CurrentAction = actions[i];
                    currentIndex = i + 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Runs the current action: a game opens its Intro (GameSettings naming the intro and the
        /// game scene), a lesson loads its lesson scene. The only caller passes false; what true
        /// would change is not shown anywhere, so the flag is not used.
        /// </summary>
        public void ProccessAction(bool flag)
        {
            IElement element = CurrentAction.parseName();
            if (element.getElementType() == CapElementType.GAME)
            {
                GameSettings.Intro = "c" + chapterNumber + "i" + element.getElementID();
                GameSettings.Game = "cap" + chapterNumber + "game" + element.getElementID();
                Navigator.getInstance().LoadLevel("Intro");
            }
            else
            {
                Navigator.getInstance().LoadLevel("cap" + chapterNumber + "lesson" + element.getElementID());
            }
        }
    }
}
