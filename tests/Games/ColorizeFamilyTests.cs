/*
 * Plays cap1game5 on the family set at setIndex. The next member after the asked one, wrapping
 * around, is clicked as a wrong pick. It must play the bad sound, keep familyMemberIndex and leave
 * that member's material different from defaultMaterial. A second click on it a second later plays
 * nothing. Then the prompt from _soundClips is replayed and every member is clicked in asked
 * order. At the Outro, every renderer of the set uses defaultMaterial.
 */
using System.Collections.Generic;
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class ColorizeFamilyTests : SceneTest
    {
        [Fact]
        public void ColouringEveryMemberAskedWins()
        {
            GameSettings.Game = "cap1game5";
            Load("cap1game5");
            ColorizeFamily game = Get<ColorizeFamily>();
            SoundManager sounds = SoundManager.getInstance();
            RunUntil(() => Field<bool>(game, "canClick"));
            int set = Field<int>(game, "setIndex");
            GameObject[] members = game.familyMembers[set].elements;
            int asked = Field<int>(game, "familyMemberIndex");

            SoundClip bad = Field<SoundClip>(game, "_badFXSoundclip");
            // With 4 members and member 3 asked, the wrong pick is member 0.
            GameObject wrong = members[(asked + 1) % members.Length];
            Do("click " + wrong.name);
            Assert.True(sounds.IsPlaying(bad));
            Assert.Equal(asked, Field<int>(game, "familyMemberIndex"));
            Assert.NotSame(game.defaultMaterial, wrong.GetComponent<SpriteRenderer>().material);
            Do("wait 1", "click " + wrong.name);
            Assert.False(sounds.IsPlaying(bad));

            SoundClip prompt = Field<List<SoundClip>>(game, "_soundClips")[asked];
            Assert.False(sounds.IsPlaying(prompt));
            Do("click ReListen");
            Assert.True(sounds.IsPlaying(prompt));

            for (int i = 0; i < members.Length; i++)
            {
                RunUntil(() => Field<bool>(game, "canClick"));
                // The asked index is read again each round, since it moves after every right pick.
                Do("click " + members[Field<int>(game, "familyMemberIndex")].name);
            }
            RunUntil(() => Scene == "Outro");
            Assert.All(game.familyMemberRenderers[set].elements, r => Assert.Same(game.defaultMaterial, r.material));
        }
    }
}
