using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// FindGoodItems: two sets, one shown, each with four items (1 and 3 take the asked type,
        /// 2 and 4 another) and the shape shown when all are found; an item is a Fruit or a Toy,
        /// each in two kinds; a prompt per type.
        /// </summary>
        private static void FindGoodItems()
        {
            MainCamera();
            global::FindGoodItems game = Obj("FindGoodItems").AddComponent<global::FindGoodItems>();
            game._clips = Clips("Fruits", "Toys");
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end");
            game._badFXClip = Clip("bad");
            game.goodEffect = Effect("GoodEffect");
            game.fullEffect = Effect("FullEffect");
            game.reListenButton = Button("ReListen", null, -8, 4);
            GameObject sets = Obj("Sets");
            game.goodItems = new MultiDimensionalSpriteArray[2];
            game.badItems = new MultiDimensionalSpriteArray[2];
            game.shapes = new GameObject[2];
            for (int s = 0; s < 2; s++)
            {
                Transform set = Obj("Set" + (s + 1), sets.transform).transform;
                game.goodItems[s] = new MultiDimensionalSpriteArray(2);
                game.badItems[s] = new MultiDimensionalSpriteArray(2);
                for (int i = 0; i < 2; i++)
                {
                    game.goodItems[s].elements[i] = ItemToFind("Item" + (2 * i + 1), set, -6 + 8 * i, -1);
                    game.badItems[s].elements[i] = ItemToFind("Item" + (2 * i + 2), set, -2 + 8 * i, -1);
                }
                game.shapes[s] = Sprite("Shape", set, 0, 3);
            }
            game.set = sets.AddComponent<ObjectSequence>();
        }

        /// <summary>
        /// An item: a sequence of the types, each a clickable sequence of its kinds.
        /// </summary>
        private static ObjectSequence ItemToFind(string name, Transform parent, float x, float y)
        {
            GameObject item = Obj(name, parent, x, y);
            Sequence("Fruit", item.transform, 0, 0, false, "Apple", "Pear").gameObject.AddComponent<BoxCollider2D>();
            Sequence("Toy", item.transform, 0, 0, false, "Ball", "Doll").gameObject.AddComponent<BoxCollider2D>();
            return item.AddComponent<ObjectSequence>();
        }
    }
}
