/*
 * Builds the HedgehogRunGame scene. It makes the hedgehog body with a trigger collider, an
 * animator and a hit-stars sprite, and an Obstacle prefab with Stone and Stump children wrapped in
 * an ObjectSequence. It also makes an Apple prefab and a single Road prefab. Then it creates the
 * game component and fills every field by name through Set.
 */
using SelbeRio.Visual;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The hedgehog at the left runs in three lanes (y 3.5, 0, -3.5) while the road with its
        /// obstacles and the apple at its end moves towards it.
        /// </summary>
        private static void HedgehogRunGame()
        {
            MainCamera();
            GameObject body = Obj("Hedgehog", null, -6, 0);
            // Only the hedgehog's collider is a trigger; the obstacle and apple boxes keep the
            // default, non-trigger setting.
            body.AddComponent<BoxCollider2D>().isTrigger = true;
            Hedgehog hedgehog = body.AddComponent<Hedgehog>();
            Set(hedgehog, "_hedgehogAnimator", body.AddComponent<Animator>());
            Set(hedgehog, "_hitStarsEffect", Sprite("HitStars", body.transform));

            GameObject obstacle = EngineHost.CreatePrefab("Obstacle");
            Sprite("Stone", obstacle.transform);
            Sprite("Stump", obstacle.transform);
            // The tag and the collider both sit on the prefab root.
            obstacle.tag = "Obstacle";
            obstacle.AddComponent<BoxCollider2D>();
            GameObject apple = EngineHost.CreatePrefab("Apple");
            apple.tag = "Apple";
            apple.AddComponent<BoxCollider2D>();

            global::HedgehogRunGame game = Obj("HedgehogRunGame").AddComponent<global::HedgehogRunGame>();
            Set(game, "_sideClickClip", Clip("side"));
            Set(game, "_badFXClip", Clip("bad"));
            Set(game, "_levelFinishClip", Clip("finish"));
            Set(game, "_finishEffect", Effect("FinishEffect"));
            Set(game, "_hitEffect", Effect("HitEffect"));
            Set(game, "_explodeEffect", Effect("ExplodeEffect"));
            Set(game, "_obstaclePrefab", obstacle.AddComponent<ObjectSequence>());
            // Obstacle spacing is given as 8 to 12 units, passed as float literals so the values
            // are floats.
            Set(game, "_obstacleMinDistance", 8f);
            Set(game, "_obstacleMaxDistance", 12f);
            Set(game, "_startLayer", Sprite("StartLayer"));
            Set(game, "_applePrefab", apple);
            // _roads receives an array holding one road.
            Set(game, "_roads", new[] { EngineHost.CreatePrefab("Road") });
            Set(game, "_hedgehog", hedgehog);
        }
    }
}
