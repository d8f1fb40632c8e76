/*
 * Builds the ColorizeFamily scene: two Family objects under Families, each holding one 2x4 button
 * per member at x -6, -2, 2 and 6. familyMembers and familyMemberRenderers are both indexed by
 * family s, then member i. The ObjectSequence is added to Families only after both families exist
 * as its children.
 */
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// ColorizeFamily: two family pictures, one shown, each with the same four members in the
        /// order of their prompts.
        /// </summary>
        private static void ColorizeFamily()
        {
            MainCamera();
            string[] members = { "Mother", "Father", "Girl", "Boy" };
            global::ColorizeFamily game = Obj("ColorizeFamily").AddComponent<global::ColorizeFamily>();
            game._clips = Clips(members);
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.fullEffect = Effect("FullEffect");
            game.reListenButton = Button("ReListen", null, -8, 4);
            game.defaultMaterial = new Material();
            GameObject families = Obj("Families");
            game.familyMembers = new MultiDimensionalGameObjectArray[2];
            game.familyMemberRenderers = new MultiDimensionalSpriteRendererArray[2];
            for (int s = 0; s < 2; s++)
            {
                game.familyMembers[s] = new MultiDimensionalGameObjectArray(members.Length);
                game.familyMemberRenderers[s] = new MultiDimensionalSpriteRendererArray(members.Length);
                Transform family = Obj("Family" + (s + 1), families.transform).transform;
                for (int i = 0; i < members.Length; i++)
                {
                    // Buttons are made from the same members array as the clips, so element i and
                    // clip i name the same person.
                    GameObject member = Button(members[i], family, -6 + 4 * i, 0, 2, 4);
                    game.familyMembers[s].elements[i] = member;
                    // The renderer is stored at the same [s][i] as its button.
                    game.familyMemberRenderers[s].elements[i] = member.GetComponent<SpriteRenderer>();
                }
            }
            game.sets = families.AddComponent<ObjectSequence>();
        }
    }
}
