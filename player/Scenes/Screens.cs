using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The start: the licence check.
        /// </summary>
        private static void Boot()
        {
            MainCamera();
            Obj("DRM").AddComponent<SelbeRio.Interface.DRM.DRM>();
        }

        /// <summary>
        /// The chapter screen: one capitol whose numbered children (1..32: lesson, game, ...)
        /// get their elements from CapButtonResolver when the screen shows the capitol.
        /// </summary>
        private static void Interface()
        {
            MainCamera();
            GameObject capitol = Obj("Capitol1");
            for (int i = 1; i <= 2 * Games.Length; i++)
                Sprite(i.ToString(), capitol.transform, -7 + 2 * ((i - 1) % 8), 3 - 2 * ((i - 1) / 8));
            capitol.AddComponent<CapButtonResolver>();
            capitol.SetActive(false);

            GameObject marker = Obj("Indicator");
            InterfaceIndicator indicator = marker.AddComponent<InterfaceIndicator>();
            indicator.indicators = new[] { Sprite("LessonMarker", marker.transform), Sprite("GameMarker", marker.transform) };

            CapitolInterface screen = Obj("CapitolInterface").AddComponent<CapitolInterface>();
            screen.capitols = new[] { capitol };
            screen.backButton = Button("Back", null, -8, 4.5f);
            screen.playButton = Button("Play", null, 8, -4.5f);
            screen.indicator = indicator;
            screen.capitolInterfaceSounds = new AudioClip[0];
        }

        /// <summary>
        /// The intro: an image per chapter and game, the narration and Skip/Back.
        /// </summary>
        private static void Intro()
        {
            MainCamera();
            ObjectSequence images = Sequence("IntroImages", null, 0, 0, false);
            Sequence("Chapter1", images.transform, 0, 0, false, Numbered("Image", Games.Length));
            global::Intro intro = Obj("Intro").AddComponent<global::Intro>();
            Set(intro, "_introImageSequence", images);
            Set(intro, "_skipButton", Button("Skip", null, 8, -4.5f));
            Set(intro, "_backButton", Button("Back", null, -8, 4.5f));
        }

        /// <summary>
        /// The outro: its narration and Continue/Replay.
        /// </summary>
        private static void Outro()
        {
            MainCamera();
            global::Outro outro = Obj("Outro").AddComponent<global::Outro>();
            Set(outro, "_continuaButton", Button("Continue", null, 4, -3));
            Set(outro, "_replayButton", Button("Replay", null, -4, -3));
        }

        /// <summary>
        /// name1, name2, ... nameN.
        /// </summary>
        private static string[] Numbered(string name, int count)
        {
            string[] names = new string[count];
            for (int i = 0; i < count; i++)
                names[i] = name + (i + 1);
            return names;
        }
    }
}
