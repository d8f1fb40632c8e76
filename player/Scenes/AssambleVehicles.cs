/*
 * Builds the AssambleVehicles scene: a centre sequence of the four whole vehicles, and three left
 * and three right sequences of the same vehicle names. Under each half in those side sequences
 * sits a hidden Border sprite. The clips, effects, border colour and replay button are also wired.
 */
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// AssambleVehicles: the whole vehicle in the middle, three left and three right halves,
        /// each half of each vehicle with its hidden border; a prompt per vehicle name.
        /// </summary>
        private static void AssambleVehicles()
        {
            MainCamera();
            string[] vehicles = { "Car", "Bus", "Truck", "Train" };
            global::AssambleVehicles game = Obj("AssambleVehicles").AddComponent<global::AssambleVehicles>();
            game._vehicleClips = Clips(vehicles);
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.poofEffect = Effect("PoofEffect");
            game.fullEffect = Effect("FullEffect");
            game.BorderColor = Color.yellow;
            game.fullVehicle = Sequence("Vehicle", null, 0, 1, false, vehicles);
            game.leftVehicles = new ObjectSequence[3];
            game.rightVehicles = new ObjectSequence[3];
            for (int i = 0; i < 3; i++)
            {
                // Rows sit at y 3, 0 and -3 for i 0 to 2, the left column at x -6 and the right at
                // x 6.
                game.leftVehicles[i] = VehicleHalves("Left" + (i + 1), -6, 3 - 3 * i, vehicles);
                game.rightVehicles[i] = VehicleHalves("Right" + (i + 1), 6, 3 - 3 * i, vehicles);
            }
            game.reListenButton = Button("ReListen", null, 0, -4);
        }

        private static ObjectSequence VehicleHalves(string name, float x, float y, string[] vehicles)
        {
            ObjectSequence halves = Sequence(name, null, x, y, true, vehicles);
            // The Border sprites go under each half, not under the sequence, so the children being
            // iterated do not grow.
            foreach (Transform half in halves.transform)
                Sprite("Border", half).SetActive(false);
            return halves;
        }
    }
}
