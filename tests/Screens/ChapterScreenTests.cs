/*
 * Drives the chapter selection screen. A single click moves the indicator onto an element, with
 * one marker for games and the other otherwise, and Play opens the intro with the selected game's
 * settings. A double click starts a game directly, and the reloaded screen selects that game's
 * action again. Back reloads the screen, and an Element works out its type, number and collider
 * from its object name.
 */
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Screens
{
    public class ChapterScreenTests : SceneTest
    {
        private static void AssertIndicatorOn(string element, bool game)
        {
            InterfaceIndicator indicator = Get<InterfaceIndicator>();
            // Exactly one marker is active: indicator 0 for elements that are not games and
            // indicator 1 for games.
            Assert.Equal(Find(element).transform.position, indicator.transform.position);
            Assert.Equal(!game, indicator.indicators[0].activeSelf);
            Assert.Equal(game, indicator.indicators[1].activeSelf);
        }

        [Fact]
        public void AClickSelectsAnElementAndPlayStartsTheGameThroughItsIntro()
        {
            Load("Interface");
            Do("click Capitol1/3");
            AssertIndicatorOn("Capitol1/3", false);
            Do("click Capitol1/4");
            AssertIndicatorOn("Capitol1/4", true);
            Assert.Same(Find("Capitol1/4"), Get<CapitolInterface>().ActiveElement.gameObject);

            Do("click Play");
            Assert.Equal("Intro", Scene);
            // Element 4 of chapter 1 leads to game 2, whose intro is c1i2 and whose intro image is
            // Image2.
            Assert.Equal("Image2", Find("Chapter1").GetComponent<ObjectSequence>().CurrentChild.name);
            Assert.Equal("c1i2", GameSettings.Intro);
            Assert.Equal("cap1game2", GameSettings.Game);
            Assert.Equal("game2", ActionList.currentChapter.CurrentAction.name);
        }

        [Fact]
        public void ADoubleClickStartsAGameWhoseActionTheScreenThenSelects()
        {
            Load("Interface");
            Do("doubleclick Capitol1/32");
            Assert.Equal("Intro", Scene);
            Assert.Equal("c1i16", GameSettings.Intro);
            Assert.Equal("cap1game16", GameSettings.Game);

            Load("Interface");
            AssertIndicatorOn("Capitol1/32", true);
            // The chapter's current index is the clicked element's number, 32.
            Assert.Equal(32, ActionList.currentChapter.currentIndex);
        }

        [Fact]
        public void BackReloadsTheChapterScreen()
        {
            Load("Interface");
            CapitolInterface before = Get<CapitolInterface>();
            Do("click Back");
            Assert.Equal("Interface", Scene);
            // Unity's overloaded equality reports a destroyed component as null, so this shows the
            // old screen was destroyed and a new one loaded.
            Assert.True(before == null);
            Assert.NotNull(Get<CapitolInterface>());
        }

        [Fact]
        public void AnElementResolvesItsTypeIDAndColliderFromItsName()
        {
            Element game = new GameObject("game12").AddComponent<Element>();
            Element lesson = new GameObject("lesson2").AddComponent<Element>();
            game.tryToResolve = lesson.tryToResolve = true;
            // Resolution happens on the next frame and then clears tryToResolve; a game name gets
            // a circle collider and a lesson name gets a box collider.
            EngineHost.Frame();
            Assert.Equal((CapElementType.GAME, 12), (game.type, game.ElementID));
            Assert.NotNull(game.GetComponent<CircleCollider2D>());
            Assert.Equal((CapElementType.LESSON, 2), (lesson.type, lesson.ElementID));
            Assert.NotNull(lesson.GetComponent<BoxCollider2D>());
            Assert.False(game.tryToResolve);
        }
    }
}
