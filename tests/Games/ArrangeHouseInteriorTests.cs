/*
 * Plays the cap1game15 scene through to the outro, reading private game state through Field. Each
 * round waits for input, then takes the asked room from itemTypeIndex and the item from itemIndex.
 * It clicks that room until the item shows. In round one it also checks that ReListen replays the
 * prompt, and that a wrong room plays the bad sound without placing the item or locking input.
 */
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

namespace Tests.Games
{
    public class ArrangeHouseInteriorTests : SceneTest
    {
        [Fact]
        public void PuttingEightItemsInTheirRoomsWins()
        {
            GameSettings.Game = "cap1game15";
            Load("cap1game15");
            ArrangeHouseInterior game = Get<ArrangeHouseInterior>();
            SoundManager sounds = SoundManager.getInstance();
            for (int round = 1; round <= game.toAsk; round++)
            {
                RunUntil(() => Field<bool>(game, "canClick"));
                int room = Field<int>(game, "itemTypeIndex");
                GameObject placed = game.roomItems[room][Field<int>(game, "itemIndex")];
                if (round == 1)
                {
                    SoundClip prompt = Field<SoundClip>(game, "_currentStuffSoundClip");
                    Do("wait 1");
                    Assert.False(sounds.IsPlaying(prompt));
                    Do("click ReListen");
                    Assert.True(sounds.IsPlaying(prompt));

                    // The next room wraps around: with 4 rooms and room 3 asked, room 0 is
                    // clicked.
                    Do("click " + game.rooms[(room + 1) % game.rooms.Length].name);
                    Assert.True(sounds.IsPlaying(Field<SoundClip>(game, "_badFXSoundclip")));
                    Assert.True(Field<bool>(game, "canClick"));
                    Assert.False(placed.activeSelf);
                }
                Do("click " + game.rooms[room].name);
                // A right room locks input until the placed item becomes active.
                Assert.False(Field<bool>(game, "canClick"));
                RunUntil(() => placed.activeSelf);
            }
            RunUntil(() => Scene == "Outro");
        }
    }
}
