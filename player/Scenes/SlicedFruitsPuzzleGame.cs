using System;
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// A whole fruit shows, then its left half; three right halves to pick from, each showing
        /// one of the fruits, hidden until the script shows them; the picked half joins the left one.
        /// </summary>
        private static void SlicedFruitsPuzzleGame()
        {
            MainCamera();
            string[] fruits = { "Apple", "Pear", "Orange", "Banana" };
            GameObject whole = EngineHost.CreatePrefab("WholeFruit");
            foreach (string fruit in fruits)
                Sprite(fruit, whole.transform);

            global::SlicedFruitsPuzzleGame game = Obj("SlicedFruitsPuzzleGame").AddComponent<global::SlicedFruitsPuzzleGame>();
            Set(game, "_goodFXClip", Clip("good"));
            Set(game, "_badFXClip", Clip("bad"));
            Set(game, "_levelFinishClip", Clip("finish"));
            Set(game, "_goodEffect", Effect("GoodEffect"));
            Set(game, "_badEffect", Effect("BadEffect"));
            Set(game, "_fullEffect", Effect("FullEffect"));
            Set(game, "_fruitsSecondParts", Array.ConvertAll(fruits, f => Obj(f + "Join", null, -1, 0).transform));
            ObjectSequence[] rights = { Sequence("Right1", null, 4, 3, true, fruits), Sequence("Right2", null, 4, 0, true, fruits), Sequence("Right3", null, 4, -3, true, fruits) };
            foreach (ObjectSequence right in rights)
                right.gameObject.SetActive(false);
            Set(game, "_rightSlicedFruits", rights);
            Set(game, "_leftSlicedFruit", Sequence("Left", null, -2, 0, false, fruits));
            Set(game, "_fullFruitPrefab", whole.AddComponent<ObjectSequence>());
            Set(game, "_toAsk", 5);
        }
    }
}
