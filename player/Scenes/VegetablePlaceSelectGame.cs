using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// VegetablePlaceSelectGame: two level prefabs whose places in the basket sit at x = 0 and
        /// beside it at x = -4 and 4, a vegetable prefab, and per level two clips per vegetable
        /// (beside, in the basket).
        /// </summary>
        private static void VegetablePlaceSelectGame()
        {
            MainCamera();
            string[] vegetables = { "Tomato", "Carrot", "Potato", "Onion" };
            GameObject prefab = EngineHost.CreatePrefab("Vegetable");
            foreach (string vegetable in vegetables)
                Button(vegetable, prefab.transform);
            ObjectSequence sequence = prefab.AddComponent<ObjectSequence>();
            prefab.AddComponent<VegetableType>();

            global::VegetablePlaceSelectGame game = Obj("VegetablePlaceSelectGame").AddComponent<global::VegetablePlaceSelectGame>();
            Set(game, "_vegetablesClips", new[] { VegetableClips(vegetables), VegetableClips(vegetables) });
            Set(game, "_vegetableLevels", new[] { VegetableLevelPrefab("Level1", 1), VegetableLevelPrefab("Level2", 2) });
            Set(game, "_vegetablePrefab", sequence);
            Set(game, "_goodFXClip", Clip("good"));
            Set(game, "_badFXClip", Clip("bad"));
            Set(game, "_goodEffect", Effect("GoodEffect"));
            Set(game, "_badEffect", Effect("BadEffect"));
            Set(game, "_fullEffect", Effect("FullEffect"));
            Set(game, "_relistenButton", Button("ReListen", null, -8, 4));
            Set(game, "_maxAsks", 3);
        }

        /// <summary>
        /// A level: `inside` places in the basket (x = 0, 2 apart), then Left and Right beside it.
        /// </summary>
        private static VegetableLevel VegetableLevelPrefab(string name, int inside)
        {
            GameObject level = EngineHost.CreatePrefab(name);
            Transform[] insidePlaces = new Transform[inside];
            for (int i = 0; i < inside; i++)
                insidePlaces[i] = Obj("Inside" + (i + 1), level.transform, 0, 2 * i - inside).transform;
            Transform[] outsidePlaces = { Obj("Left", level.transform, -4, -1).transform, Obj("Right", level.transform, 4, -1).transform };
            VegetableLevel component = level.AddComponent<VegetableLevel>();
            Set(component, "_insideBoxTransforms", insidePlaces);
            Set(component, "_outsideBoxTransforms", outsidePlaces);
            return component;
        }

        private static MultiDimensionalAudioClipArray VegetableClips(string[] vegetables)
        {
            MultiDimensionalAudioClipArray clips = new MultiDimensionalAudioClipArray(2 * vegetables.Length);
            for (int i = 0; i < vegetables.Length; i++)
            {
                clips.elements[2 * i] = Clip(vegetables[i] + " de langa cos");
                clips.elements[2 * i + 1] = Clip(vegetables[i] + " din cos");
            }
            return clips;
        }
    }
}
