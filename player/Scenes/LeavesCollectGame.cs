using DG.Tweening;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Leaves fly in from the left along two paths, yellow (0) or red (1); the asked colour's box
        /// and background show.
        /// </summary>
        private static void LeavesCollectGame()
        {
            MainCamera();
            GameObject leaf = EngineHost.CreatePrefab("Leaf");
            leaf.transform.position = new Vector3(-10, 0, 0);
            Sequence("Yellow", leaf.transform, 0, 0, true, "YellowLeaf");
            Sequence("Red", leaf.transform, 0, 0, true, "RedLeaf");
            Leaves leaves = leaf.AddComponent<Leaves>();
            Set(leaves, "_jumPower", 2f);
            Set(leaves, "_jumpDuration", 0.5f);

            DOTweenPath path1 = Obj("Path1").AddComponent<DOTweenPath>();
            path1.wps.AddRange(new[] { new Vector3(-8, 2.5f), new Vector3(10, 2.5f) });
            DOTweenPath path2 = Obj("Path2").AddComponent<DOTweenPath>();
            path2.wps.AddRange(new[] { new Vector3(-8, -1.5f), new Vector3(10, -1.5f) });

            global::LeavesCollectGame game = Obj("LeavesCollectGame").AddComponent<global::LeavesCollectGame>();
            Set(game, "_goodFXClip", Clip("good"));
            Set(game, "_badFXClip", Clip("bad"));
            Set(game, "_levelFinishClip", Clip("finish"));
            game._clips = Clips("yellow", "red");
            Set(game, "_goodEffect", Effect("GoodEffect"));
            Set(game, "_badEffect", Effect("BadEffect"));
            Set(game, "_particleSystem", Effect("FinishEffect"));
            Set(game, "_path1", path1);
            Set(game, "_path2", path2);
            Set(game, "_background", Sequence("Background", null, 0, 0, false, "YellowBackground", "RedBackground"));
            Set(game, "_yellowBox", Sprite("YellowBox", null, -4, -4));
            Set(game, "_redBox", Sprite("RedBox", null, 4, -4));
            Set(game, "_leavesPrefab", leaves);
            Set(game, "_relistenButton", Button("Relisten", null, -8, 4.5f));
            Set(game, "_spawnRepeatTime", 2f);
            Set(game, "_leavesPathMoveDuration", 8f);
        }
    }
}
