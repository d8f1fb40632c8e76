/*
 * Builds the chapter-selection screen. On Start it activates the chapter object chosen by
 * ActionList.currentChapterIndex, sorts its child Element components into lesson and game lists,
 * and attaches mouse handlers to each one. SelectActive then picks the element that matches the
 * chapter's current or previous action. Every assignment to ActiveElement moves the indicator onto
 * that element. A single click selects an element, a double click or the play button hands the
 * selected element to the chapter and processes its action, and the back button loads the
 * "Interface" level.
 */
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Sound;
using SelbeRio.Interface.Navigation;
using UnityEngine;



namespace SelbeRio.Interface.CapitolInterface
{
    public class CapitolInterface : MonoBehaviour
    {
        /// <summary>
        /// One object per chapter, indexed by ActionList.currentChapterIndex; Start activates only
        /// the chosen one.
        /// </summary>
        public GameObject[] capitols;
        public GameObject backButton;
        public GameObject playButton;
        public Indicator indicator;
        /// <summary>
        /// Filled in Start from the direct children of the chapter object: GAME elements go to
        /// gameElements, every other type goes here.
        /// </summary>
        protected List<Element> lessonElements = new List<Element>();
        protected List<Element> gameElements = new List<Element>();
        private List<Element> _currentCapitolElements = new List<Element>();
        /// <summary>
        /// Builds a new array on each read, so callers cannot change the internal list.
        /// </summary>
        public Element[] currentCapitolElements
        {
            get { return _currentCapitolElements.ToArray(); }
        }
        private Element _activeElement;

        /// <summary>
        /// When set, SelectActive advances the chapter past NON_VISUAL actions before it looks for
        /// a matching element.
        /// </summary>
        public bool skipNoneVisual;

        /// <summary>
        /// The setter calls JumpTo at once, which reads the element's transform, so the value must
        /// not be null.
        /// </summary>
        public Element ActiveElement
        {
            get { return _activeElement; }
            set { 
                _activeElement = value;
                JumpTo();
            }
        }

        public AudioClip[] capitolInterfaceSounds;

        protected virtual void Start()
        {
            GameObject capitolElements;
            // In the editor an index of -1 falls back to the first chapter; everywhere else the
            // index is used directly.
            if (ActionList.currentChapterIndex == -1 && Application.isEditor)
            {
                capitolElements = capitols[0];
            }
            else
            {
                capitolElements = capitols[ActionList.currentChapterIndex];
            }
        

            capitolElements.SetActive(true);
            foreach (Transform element in capitolElements.transform)
            {
                Element act = element.gameObject.GetComponent<Element>();
                if (act != null)
                {
                    if (act.type == CapElementType.GAME)
                        gameElements.Add(act);
                    else
                        lessonElements.Add(act);
                    
                    // Double-click detection lets doElementClick tell a selection click from a
                    // play request.
                    MouseEventSystem mes = act.gameObject.GetOrAddComponent<MouseEventSystem>();
                    mes.hasDoubleClick = true;
                    mes.MouseEvent += doElementClick;
                    _currentCapitolElements.Add(act);
                }
            }
            
            // Registers this screen's clips on the sound layer named "VOICE".
            SoundManager.getInstance().addSounds(capitolInterfaceSounds,SoundManager.getInstance().getLayerByName("VOICE"));

            // Runs after the lists are filled, because it searches them for a match.
            SelectActive();

            backButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += handleGoBack;
            playButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += handlePlay;
        }

        protected void SelectActive()
        {

            // With no current action, the action before currentIndex is used instead.
            InterfaceAction act = ActionList.currentChapter.CurrentAction;
            if (act == null)
                act = ActionList.currentChapter.getActionAt(ActionList.currentChapter.currentIndex - 1);

            if (act == null)
            {
                // With no action at all, the first lesson element is selected; this needs at least
                // one lesson element.
                ActiveElement = lessonElements[0];
                return;
            }
            
            // Each NextAction advances the chapter and the action just before the new index is
            // inspected; when NextAction returns false the chapter has ended, and the method
            // returns with ActiveElement unchanged.
            if (act.subType == ActionSubType.NON_VISUAL && skipNoneVisual)
            {
                bool ended = false;
                while (act.subType == ActionSubType.NON_VISUAL && !ended)
                {
                    ended = !ActionList.currentChapter.NextAction();
                    
                    if(! ended)
                        act = ActionList.currentChapter.getActionAt(ActionList.currentChapter.currentIndex - 1);
                    else
                        return;
                }    
            }

            
            // Lessons are searched before games and the first element whose ID and type match the
            // action wins; with no match ActiveElement is left as it was.
            foreach(Element el in lessonElements)
            {
                if (el.isSameElementMetadata(act.parseName()))
                {
                    ActiveElement = el;
                    return;
                }
            }
            foreach (Element el in gameElements)
            {
                if (el.isSameElementMetadata(act.parseName()))
                {
                    ActiveElement = el;
                    return;
                }
            }
        }

        protected void handleGoBack(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
                Navigator.getInstance().LoadLevel("Interface");
        }
        /// <summary>
        /// Points the chapter's current action at the selected element, then processes it with
        /// false passed to ProccessAction.
        /// </summary>
        protected virtual void handlePlay(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                ActionList.currentChapter.setCurrentActionFromElement(ActiveElement);
                ActionList.currentChapter.ProccessAction(false);
            }
        }

        /// <summary>
        /// A click selects the clicked element; a double click reuses the play path with a CLICK
        /// type so that handlePlay's type check passes.
        /// </summary>
        protected virtual void doElementClick(GameObject targetObject, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                Element targetElement = targetObject.GetComponent<Element>();

                ActiveElement = targetElement;
            }

            if (type == MouseEventType.DOUBLE_CLICK)
            {
                handlePlay(targetObject, MouseEventType.CLICK);
            }
        }

        /// <summary>
        /// Moves the indicator to the element's world position, then lets it switch its visuals for
        /// the element's type.
        /// </summary>
        void JumpTo()
        {
            indicator.gameObject.transform.position = ActiveElement.gameObject.transform.position;
            indicator.UpdateIndicator(ActiveElement);
        }

        void Update()
        {

        }
    }

}
