/*
 * Checks the mouse events raised for clickable objects and for an ObjectSequence child, with a
 * camera tagged MainCamera at z -10 set up before each test. Handlers append "name TYPE" strings
 * to one shared list. Mouse drives the pointer one frame at a time, and Do runs scripted clicks.
 * AssertEvents compares the list in order and then empties it, so each check sees only what
 * happened since the previous one.
 */
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class EventTests : SceneTest
    {
        private readonly List<string> events = new List<string>();

        public EventTests()
        {
            // The tag is what lets Camera.main in Mouse find this camera; at z -10 it sits in
            // front of the objects, which stay at z 0.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        }

        private MouseEventSystem Clickable(string name, float x, bool hasDoubleClick)
        {
            GameObject go = new GameObject(name);
            // A default box is 1 unit wide, so A at -2 and B at 2 do not overlap, and a point over
            // one never hits the other.
            go.transform.position = new Vector3(x, 0, 0);
            go.AddComponent<BoxCollider2D>();
            MouseEventSystem mouse = go.AddComponent<MouseEventSystem>();
            mouse.hasDoubleClick = hasDoubleClick;
            mouse.MouseEvent += (target, type) => events.Add(target.name + " " + type);
            return mouse;
        }

        private static void Mouse(string over, bool pressed)
        {
            // Pressing in one call and releasing in the next spans two frames, which
            // Input.BeginFrame turns into a down edge and then an up edge.
            EngineHost.SetMouse(Camera.main.WorldToScreenPoint(Find(over).transform.position), pressed);
            EngineHost.Frame();
        }

        private void AssertEvents(params string[] expected)
        {
            Assert.Equal(expected, events);
            events.Clear();
        }

        [Fact]
        public void MouseEventsFollowPressAndReleaseOverTheSameObject()
        {
            Clickable("A", -2, true);
            Clickable("B", 2, false);

            Mouse("A", true);
            AssertEvents("A MOUSE_DOWN");
            Mouse("A", false);
            AssertEvents("A CLICK");

            Do("wait 1");
            Mouse("A", true);
            // After pressing on A and releasing over B, only the MOUSE_DOWN is expected, with no
            // CLICK on either object.
            Mouse("B", false);
            AssertEvents("A MOUSE_DOWN");

            Do("wait 1", "doubleclick A");
            AssertEvents("A MOUSE_DOWN", "A CLICK", "A MOUSE_DOWN", "A CLICK", "A DOUBLE_CLICK");
            Do("wait 1", "click A", "wait 1", "click A");
            AssertEvents("A MOUSE_DOWN", "A CLICK", "A MOUSE_DOWN", "A CLICK");
            // B was built without double-click support, so two quick clicks are expected to give
            // two plain clicks.
            Do("doubleclick B");
            AssertEvents("B MOUSE_DOWN", "B CLICK", "B MOUSE_DOWN", "B CLICK");

            MouseEventProccessor.Instance.captureEvents = false;
            Do("wait 1", "click A");
            AssertEvents();
        }

        [Fact]
        public void SequenceMouseEventTellsTheSequenceOfTheClickedShownChild()
        {
            GameObject go = new GameObject("Seq");
            for (int i = 0; i < 3; i++)
                new GameObject("C" + i).AddComponent<BoxCollider2D>().transform.SetParent(go.transform);
            ObjectSequence sequence = go.AddComponent<ObjectSequence>();
            List<(ObjectSequence, MouseEventType)> clicks = new List<(ObjectSequence, MouseEventType)>();
            go.AddComponent<SequenceMouseEvent>().MouseEvent += (s, type) => clicks.Add((s, type));

            sequence.setCurrentChildIndex(2);
            Do("click Seq/C2");
            Assert.Contains((sequence, MouseEventType.CLICK), clicks);
        }
    }
}
