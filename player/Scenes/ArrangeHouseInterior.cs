/*
 * Builds the ArrangeHouseInterior scene. Each room index r ties four things together: items[r], a
 * hidden sequence of its two item names under the shared Item object; rooms[r], a clickable room;
 * roomItems[r], hidden sprites of the same items inside that room; and a RoomsDefinition whose
 * MainRoomType is cast from r and whose clips follow the item order.
 */
using System.Collections.Generic;
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// ArrangeHouseInterior: four rooms around the item asked; each room holds its two items,
        /// hidden until placed, and each item's clip has the item's name.
        /// </summary>
        private static void ArrangeHouseInterior()
        {
            MainCamera();
            string[] roomNames = { "Garage", "Bathroom", "Bedroom", "Kitchen" };
            string[][] things =
            {
                new[] { "Car", "Bicycle" }, new[] { "Bathtub", "Towel" }, new[] { "Bed", "Wardrobe" }, new[] { "Fridge", "Stove" }
            };
            global::ArrangeHouseInterior game = Obj("ArrangeHouseInterior").AddComponent<global::ArrangeHouseInterior>();
            game.itemType = Sequence("ItemType", null, 0, 4, false, "GarageType", "BathroomType", "BedroomType", "KitchenType");
            GameObject shown = Obj("Item");
            game.items = new ObjectSequence[4];
            game.rooms = new GameObject[4];
            game.roomItems = new MultiDimensionalGameObjectArray[4];
            List<RoomsDefinition> definitions = new List<RoomsDefinition>();
            for (int r = 0; r < 4; r++)
            {
                // All four item sequences share the parent Item and start inactive.
                game.items[r] = Sequence(roomNames[r] + "Items", shown.transform, 0, 0, false, things[r]);
                game.items[r].gameObject.SetActive(false);
                // Places the rooms on a 2x2 grid: even r on the left at x -5, odd r on the right,
                // r 0 and 1 on top. Kitchen, r 3, sits at (5, -2.5).
                game.rooms[r] = Button(roomNames[r], null, r % 2 == 0 ? -5 : 5, r < 2 ? 2.5f : -2.5f, 4, 3);
                game.roomItems[r] = new MultiDimensionalGameObjectArray(things[r].Length);
                for (int k = 0; k < things[r].Length; k++)
                {
                    // Within the room, item k 0 sits at x -1 and k 1 at x 1.
                    game.roomItems[r].elements[k] = Sprite(things[r][k], game.rooms[r].transform, -1 + 2 * k, 0);
                    game.roomItems[r].elements[k].SetActive(false);
                }
                definitions.Add(new RoomsDefinition { MainRoomType = (RoomsDefinition.RoomType)r, Clips = Clips(things[r]) });
            }
            // The definitions list goes to _roomsDefinitionsList through Set, by field name.
            Set(game, "_roomsDefinitionsList", definitions);
            game.reListenButton = Button("ReListen", null, 0, -4.5f);
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.poofEffect = Effect("PoofEffect");
        }
    }
}
