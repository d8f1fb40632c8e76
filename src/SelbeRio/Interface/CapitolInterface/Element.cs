/*
 * Gives a chapter-screen object a type and a numeric ID, and compares elements by that pair.
 * Because it runs in edit mode, setting tryToResolve makes the next Update take the type and a
 * collider from the object's name and the ID from trailing digits, then clear the flag.
 */
using UnityEngine;


namespace SelbeRio.Interface.CapitolInterface
{
    [ExecuteInEditMode]
    public class Element : MonoBehaviour, IElement
    {
        public CapElementType type;
        public int ElementID;
        public bool tryToResolve;

        public CapElementType getElementType()
        {
            return type;
        }

        public int getElementID()
        {
            return ElementID;
        }

        /// <summary>
        /// Two elements match only when both ID and type are equal; null never matches.
        /// </summary>
        public bool isSameElementMetadata(IElement b)
        {
            if (b == null)
                return false;
            return b.getElementID() == ElementID && b.getElementType() == type;
        }

        void Update()
        {
            if (tryToResolve)
            {
                // Name checks ignore case. A name that matches both the lesson and the game words
                // ends up as GAME with both colliders, because the game check runs second.
                if (gameObject.name.ToLower().Contains("lesson") || gameObject.name.ToLower().Contains("part"))
                {
                    type = CapElementType.LESSON;
                    gameObject.AddComponent<BoxCollider2D>();
                }

                if (gameObject.name.ToLower().Contains("game") || gameObject.name.ToLower().Contains("joc"))
                {
                    type = CapElementType.GAME;
                    gameObject.AddComponent<CircleCollider2D>();
                }

                try
                {

                    // Takes the trailing digits, e.g. "Lesson 12" gives 12. A name without
                    // trailing digits fails to parse, and the swallowed exception leaves ElementID
                    // unchanged.
                    ElementID = int.Parse(System.Text.RegularExpressions.Regex.Match(gameObject.name, @"\d+$").Value);
                }
                catch
                {
                }

                tryToResolve = false;
            }
        }
    }
}
