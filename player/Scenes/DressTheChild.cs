using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// DressTheChild: a set per kind of cloth (hidden until its turn) with the items to browse,
        /// the same items on the child (not worn yet), a number per set, the two arrows and OK.
        /// </summary>
        private static void DressTheChild()
        {
            MainCamera();
            string[] kinds = { "Hat", "Shirt", "Shoe" };
            global::DressTheChild game = Obj("DressTheChild").AddComponent<global::DressTheChild>();
            game._goodFXClip = Clip("good");
            game._endRoundFXClip = Clip("end");
            game._clickFXClip = Clip("click");
            game.goodEffect = Effect("GoodEffect");
            game.poofEffect = Effect("PoofEffect");
            game.fullEffect = Effect("FullEffect");
            game.sets = new GameObject[kinds.Length];
            game.items = new ObjectSequence[kinds.Length];
            game.itemsOnChild = new ObjectSequence[kinds.Length];
            game.numbers = new SpriteRenderer[kinds.Length];
            Transform child = Sprite("Child", null, -5, 0).transform;
            for (int i = 0; i < kinds.Length; i++)
            {
                string[] items = Numbered(kinds[i], 3);
                game.sets[i] = Obj("Set" + (i + 1));
                game.items[i] = Sequence(kinds[i] + "s", game.sets[i].transform, 3, 0, false, items);
                game.sets[i].SetActive(false);
                game.itemsOnChild[i] = Sequence("Worn" + kinds[i], child, 0, 2 - 2 * i, false, items);
                game.itemsOnChild[i].gameObject.SetActive(false);
                game.numbers[i] = Sprite((i + 1).ToString(), null, 1 + 2 * i, 4).GetComponent<SpriteRenderer>();
            }
            game.arrows = new[] { Button("ArrowLeft", null, 1, 0), Button("ArrowRight", null, 5, 0) };
            game.okButton = Button("OK", null, 3, -3);
        }
    }
}
