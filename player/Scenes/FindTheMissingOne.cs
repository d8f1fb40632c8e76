using SelbeRio.Visual;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// FindTheMissingOne: a row of four equal toys, the last one missing, and four toys below to
        /// pick from; each toy comes plain and coloured.
        /// </summary>
        private static void FindTheMissingOne()
        {
            MainCamera();
            string[] toys = { "Car", "CarColoured", "Ball", "BallColoured", "Doll", "DollColoured", "Duck", "DuckColoured" };
            global::FindTheMissingOne game = Obj("FindTheMissingOne").AddComponent<global::FindTheMissingOne>();
            game.upToys = new ObjectSequence[4];
            game.downToys = new ObjectSequence[4];
            for (int i = 0; i < 4; i++)
            {
                game.upToys[i] = Sequence("Up" + (i + 1), null, -4.5f + 3 * i, 2, false, toys);
                game.downToys[i] = Sequence("Down" + (i + 1), null, -4.5f + 3 * i, -2.5f, true, toys);
            }
            game.arrow = Sprite("Arrow", null, 4.5f, 0);
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.fullEffect = Effect("FullEffect");
        }
    }
}
