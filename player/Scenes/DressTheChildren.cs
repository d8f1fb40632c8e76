using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// DressTheChildren: four children sets in the script's order (orange, blue, green, pink),
        /// each with its cloths to click and the same cloths worn, named as their sounds, in the
        /// order they are asked.
        /// </summary>
        private static void DressTheChildren()
        {
            MainCamera();
            string[] names = { "Shirt", "Trousers", "Shoes" };
            ObjectSequence set = Sequence("Children", null, 0, 0, false, "Orange", "Blue", "Green", "Pink");
            global::DressTheChildren game = Obj("DressTheChildren").AddComponent<global::DressTheChildren>();
            game._clips = Clips(names);
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end round");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.fullEffect = Effect("FullEffect");
            game.reListenButton = Button("ReListen", null, -8, 4.5f);
            game.set = set;
            game.cloths = new MultiDimensionalGameObjectArray[4];
            game.childCloths = new MultiDimensionalGameObjectArray[4];
            for (int s = 0; s < 4; s++)
            {
                Transform child = set.transform.GetChild(s);
                game.cloths[s] = new MultiDimensionalGameObjectArray(names.Length);
                game.childCloths[s] = new MultiDimensionalGameObjectArray(names.Length);
                for (int i = 0; i < names.Length; i++)
                {
                    game.childCloths[s].elements[i] = Sprite(names[i], child, -3, 2 - 2 * i);
                    game.cloths[s].elements[i] = Button(names[i], child, 4, 2 - 2 * i);
                }
            }
        }
    }
}
