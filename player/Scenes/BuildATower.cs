using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// BuildATower: two towers of six big and small slots (the first five offer two blocks, the
        /// sixth all four), each slot showing one of the four colours, a flag per tower, and the
        /// blocks to click under "Blocks" (0 and 2 big, 1 and 3 small; 0 and 1 name the sounds in
        /// the script's order).
        /// </summary>
        private static void BuildATower()
        {
            MainCamera();
            string[] colours = { "Red", "Blue", "Green", "Yellow" };
            string[][] towers =
            {
                new[] { "Big", "Big", "Small", "Big", "Small", "Small" },
                new[] { "Big", "Small", "Small", "Big", "Big", "Small" }
            };
            ObjectSequence sets = Sequence("Towers", null, 4, -3, false, "Tower1", "Tower2");
            MultiDimensionalSpriteArray[] setBlocks = new MultiDimensionalSpriteArray[towers.Length];
            GameObject[] flags = new GameObject[towers.Length];
            for (int t = 0; t < towers.Length; t++)
            {
                Transform tower = sets.transform.GetChild(t);
                setBlocks[t] = new MultiDimensionalSpriteArray(towers[t].Length);
                for (int i = 0; i < towers[t].Length; i++)
                    setBlocks[t].elements[i] = Sequence(towers[t][i], tower, 0, 1.2f * i, false, colours);
                flags[t] = Sprite("Flag", tower, 0, 1.2f * towers[t].Length);
            }

            GameObject blocks = Obj("Blocks");
            ObjectSequence[] blocksToClick = new ObjectSequence[4];
            for (int i = 0; i < blocksToClick.Length; i++)
                blocksToClick[i] = Sequence(i % 2 == 0 ? "Big" : "Small", blocks.transform, -7 + 2 * i, -3.5f, true, colours);

            global::BuildATower game = Obj("BuildATower").AddComponent<global::BuildATower>();
            game._shapeClips = Clips("cub rosu mare", "cub albastru mare", "cub verde mare", "cub galben mare",
                "cub rosu mic", "cub albastru mic", "cub verde mic", "cub galben mic");
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end round");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.fullEffect = Effect("FullEffect");
            game.sets = sets;
            game.setBlocks = setBlocks;
            game.blocksToClick = blocksToClick;
            game.flags = flags;
            game.reListenButton = Button("ReListen", null, -8, 4.5f);
        }
    }
}
