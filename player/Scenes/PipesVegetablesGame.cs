using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Five pipe paths, one a round, each of three pieces of which one goes missing (shown red), and
        /// four spawn points at the right where the pieces to pick slide in.
        /// </summary>
        private static void PipesVegetablesGame()
        {
            MainCamera();
            // Piece kinds: 0 none, 1..6 the pipe shapes, 7 the red missing piece.
            string[] kinds = { "Piece0", "Piece1", "Piece2", "Piece3", "Piece4", "Piece5", "Piece6", "Piece7" };
            GameObject pipe = EngineHost.CreatePrefab("Pipe");
            foreach (string kind in kinds)
                Button(kind, pipe.transform);

            PipePath[] paths = new PipePath[5];
            for (int i = 0; i < paths.Length; i++)
            {
                GameObject path = EngineHost.CreatePrefab("PipePath" + (i + 1));
                for (int j = 0; j < 3; j++)
                    Sequence("PathPipe" + (j + 1), path.transform, -6 + 2 * j, 0, false, kinds).setCurrentChildIndex((i + j) % 6 + 1);
                GameObject water = Sprite("Water", path.transform);
                water.SetActive(false);
                paths[i] = path.AddComponent<PipePath>();
                paths[i].WaterEffect = water;
            }

            global::PipesVegetablesGame game = Obj("PipesVegetablesGame").AddComponent<global::PipesVegetablesGame>();
            Set(game, "_goodFXClip", Clip("good"));
            Set(game, "_badFXClip", Clip("bad"));
            Set(game, "_levelFinishClip", Clip("finish"));
            Set(game, "_badEffect", Effect("BadEffect"));
            Set(game, "_fullEffect", Effect("FullEffect"));
            Set(game, "_pipePrefab", pipe.AddComponent<ObjectSequence>());
            Set(game, "_pipePieceSpawnTransforms", new[] { Obj("Spawn1", null, 6, 3).transform, Obj("Spawn2", null, 6, 1).transform, Obj("Spawn3", null, 6, -1).transform, Obj("Spawn4", null, 6, -3).transform });
            Set(game, "_pipePaths", paths);
        }
    }
}
