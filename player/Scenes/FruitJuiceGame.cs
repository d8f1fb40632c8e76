/*
 * Builds the FruitJuiceGame scene from two prefabs and a colour table. The fruit index i (Apple,
 * Orange, Grape) is the shared key: it gives the JuiceFruitType cast, the slot in colours, the
 * child order in both prefabs and the first three clips. For every ordered pair of fruits,
 * including a fruit with itself, the table holds the half-way blend of their colours. All fields
 * of the game component are assigned by name through Set.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// FruitJuiceGame: a fruit prefab (one clickable child a JuiceFruitType, named as its sound),
        /// a juice-effect prefab (one coloured particle system a fruit), the sounds of each fruit and
        /// each pair, the mixed colour of each pair, the juice and nine spawn points in a row.
        /// </summary>
        private static void FruitJuiceGame()
        {
            MainCamera();
            string[] fruits = { "Apple", "Orange", "Grape" };
            // Orange is (1, 0.5, 0) and the grape colour is purple, (0.5, 0, 0.5).
            Color[] colours = { Color.red, new Color(1, 0.5f, 0), new Color(0.5f, 0, 0.5f) };
            GameObject fruitPrefab = EngineHost.CreatePrefab("Fruit");
            GameObject juicePrefab = EngineHost.CreatePrefab("FruitJuice");
            List<MixedColorDefinition> mixed = new List<MixedColorDefinition>();
            for (int i = 0; i < fruits.Length; i++)
            {
                Button(fruits[i], fruitPrefab.transform).AddComponent<JuiceFruit>().type = (JuiceFruitType)i;
                // MainModule is a struct, but Unity's module properties write through, so setting
                // startColor on this local still changes the particle system.
                ParticleSystem.MainModule main = Obj(fruits[i] + " juice", juicePrefab.transform).AddComponent<ParticleSystem>().main;
                main.startColor = colours[i];
                mixed.Add(new MixedColorDefinition
                {
                    MainFruit = (JuiceFruitType)i,
                    ColorsDefinitions = Enumerable.Range(0, fruits.Length).Select(k => new FruitColorDefinition
                    {
                        SecondFruit = (JuiceFruitType)k,
                        ResultColor = Color.Lerp(colours[i], colours[k], 0.5f)
                    }).ToArray()
                });
            }

            global::FruitJuiceGame game = Obj("FruitJuiceGame").AddComponent<global::FruitJuiceGame>();
            // The three single-fruit clips come first, then the three pairs in the order (0,1),
            // (0,2), (1,2).
            Set(game, "_fruitClips", Clips("Apple", "Orange", "Grape", "Apple and Orange", "Apple and Grape", "Orange and Grape"));
            Set(game, "_colorsDefinition", mixed);
            Set(game, "_goodFXClip", Clip("good"));
            Set(game, "_badFXClip", Clip("bad"));
            Set(game, "_levelFinishClip", Clip("level finish"));
            Set(game, "_badEffect", Effect("BadEffect"));
            Set(game, "_fullEffect", Effect("FullEffect"));
            Set(game, "_fruitPrefab", fruitPrefab.AddComponent<ObjectSequence>());
            Set(game, "_fruitFXSequencePrefab", juicePrefab.AddComponent<ObjectSequence>());
            Set(game, "_relistenButton", Button("ReListen", null, -8, 4.5f));
            Set(game, "_juice", Sprite("Juice", null, 0, 1).transform);
            // Nine points lie along y -3.5, from x -8 to 8 in steps of 2.
            Transform[] points = new Transform[9];
            for (int i = 0; i < points.Length; i++)
                points[i] = Obj("Point" + (i + 1), null, -8 + 2 * i, -3.5f).transform;
            Set(game, "_points", points);
        }
    }
}
