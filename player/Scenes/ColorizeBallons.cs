/*
 * Builds the ColorizeBallons scene around two children, indexed by c: 0 on the left at x -6 and 1
 * on the right at x 6. For each child it wires a Holds0..Holds3 sequence, three small balloon
 * sprites with their renderers, and the renderer of child c of the big balloon sequence. The
 * colour buttons, the clips and the colors array share one order, so index i names, sounds and
 * tints the same colour.
 */
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// ColorizeBallons: the big balloon (two kinds), two children holding 0 to 3 balloons,
        /// three small balloons for each, and the colour buttons named as their sounds.
        /// </summary>
        private static void ColorizeBallons()
        {
            MainCamera();
            string[] names = { "Red", "Blue", "Green", "Yellow" };
            global::ColorizeBallons game = Obj("ColorizeBallons").AddComponent<global::ColorizeBallons>();
            game._clips = Clips(names);
            game._goodFXClip = Clip("good");
            game._endGameFXClip = Clip("end game");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.endGameEffect = Effect("EndGameEffect");
            game.reListenButton = Button("ReListen", null, -8, 4.5f);
            game.bigBaloon = Sequence("BigBaloon", null, 0, 0, false, "Baloon1", "Baloon2");
            game.bigBaloonRenderers = new SpriteRenderer[2];
            game.smallBaloons = new MultiDimensionalGameObjectArray[2];
            game.smallBaloonRenderers = new MultiDimensionalSpriteRendererArray[2];
            game.children = new ObjectSequence[2];
            for (int c = 0; c < 2; c++)
            {
                float x = c == 0 ? -6 : 6;
                // Child c of BigBaloon is Baloon1 for the left child and Baloon2 for the right
                // one.
                game.bigBaloonRenderers[c] = game.bigBaloon.transform.GetChild(c).GetComponent<SpriteRenderer>();
                game.children[c] = Sequence("Child" + (c + 1), null, x, 0, false, "Holds0", "Holds1", "Holds2", "Holds3");
                game.smallBaloons[c] = new MultiDimensionalGameObjectArray(3);
                game.smallBaloonRenderers[c] = new MultiDimensionalSpriteRendererArray(3);
                for (int k = 0; k < 3; k++)
                {
                    // The small balloons spread at x-1, x and x+1 at height 2; for the right child
                    // that is 5, 6 and 7.
                    GameObject baloon = Sprite("SmallBaloon", null, x + k - 1, 2);
                    game.smallBaloons[c].elements[k] = baloon;
                    game.smallBaloonRenderers[c].elements[k] = baloon.GetComponent<SpriteRenderer>();
                }
            }
            game.colorButtons = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
                game.colorButtons[i] = Button(names[i], null, -3 + 2 * i, -4);
            game.colors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
        }
    }
}
