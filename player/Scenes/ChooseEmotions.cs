/*
 * Builds the ChooseEmotions scene. The big head holds one Fear1..Sad2 face sequence per kind, and
 * each of three small heads holds the same pair, with a 2x2 box collider on every small face
 * sequence. Index k is 0 for Iris and 1 for Bubu in bigHeadChildren and in every
 * smallChildrenHeads entry. The eight clips follow the same order, four Iris then four Bubu. The
 * ObjectSequence on each head object is added after that head's kind children exist.
 */
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// ChooseEmotions: Iris or Bubu (the big head) shows an emotion; three small heads below,
        /// each Iris or Bubu with one of the four emotions (Fear1, Fear2, Sad1, Sad2).
        /// </summary>
        private static void ChooseEmotions()
        {
            MainCamera();
            string[] kinds = { "Iris", "Bubu" };
            GameObject big = Obj("BigHead", null, 0, 1.5f);
            ObjectSequence[] bigFaces = new ObjectSequence[kinds.Length];
            for (int k = 0; k < kinds.Length; k++)
            {
                bigFaces[k] = EmotionFaces(kinds[k], big.transform);
                // Each big-face sequence also gets a SpriteRenderer on the sequence object itself.
                bigFaces[k].gameObject.AddComponent<SpriteRenderer>();
            }

            ObjectSequence[] smallHeads = new ObjectSequence[3];
            MultiDimensionalSpriteArray[] smallFaces = new MultiDimensionalSpriteArray[smallHeads.Length];
            for (int i = 0; i < smallHeads.Length; i++)
            {
                // The small heads sit at x -5, 0 and 5, all at y -3.
                GameObject head = Obj("SmallHead" + (i + 1), null, -5 + 5 * i, -3);
                smallFaces[i] = new MultiDimensionalSpriteArray(kinds.Length);
                for (int k = 0; k < kinds.Length; k++)
                {
                    smallFaces[i].elements[k] = EmotionFaces(kinds[k], head.transform);
                    // The 2x2 box is what makes each small face sequence clickable.
                    smallFaces[i].elements[k].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                }
                smallHeads[i] = head.AddComponent<ObjectSequence>();
            }

            global::ChooseEmotions game = Obj("ChooseEmotions").AddComponent<global::ChooseEmotions>();
            game._clips = Clips("iris_1", "iris_2", "iris_3", "iris_4", "bubu_1", "bubu_2", "bubu_3", "bubu_4");
            game._goodFXClip = Clip("good");
            game._endGameFXClip = Clip("end");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.bigEffect = Effect("BigEffect");
            game.endGameEffect = Effect("EndGameEffect");
            // A plain new Material is handed over as defaultMaterial.
            game.defaultMaterial = new Material();
            game.reListenButton = Button("ReListen", null, -8, 4);
            game.bigHead = big.AddComponent<ObjectSequence>();
            game.bigHeadChildren = bigFaces;
            game.smallHeads = smallHeads;
            game.smallChildrenHeads = smallFaces;
        }

        private static ObjectSequence EmotionFaces(string kind, Transform parent)
        {
            return Sequence(kind, parent, 0, 0, false, "Fear1", "Fear2", "Sad1", "Sad2");
        }
    }
}
