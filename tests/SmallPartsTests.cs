/*
 * Each test drives one small game component, helper or service call and checks what it leaves
 * behind: transforms, anchors, material values, math results, currency totals, graph walkability
 * or a linked list of paths. Most tests begin with Game.Start, which builds a new host signed in
 * as a new device, so server-side state such as a due gift starts fresh. The host's Execute
 * strings such as "wait" and "wait 0.3" let the game run between asserts, and asserts that follow
 * them see the frames that ran. The graph and stack tests run without a host.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pathfinding;
using Pathfinding.Util;
using UnityEngine;
using UnityEngine.Extensions;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;
using Path = Pathfinding.Path;

namespace Tests
{
    public class SmallPartsTests
    {
        [Fact]
        public void FlyDemoBobsAlongLocalZ()
        {
            var host = Game.Start();
            var fly = new GameObject("fly").AddComponent<FlyDemo>();
            fly.Speed = 0.2f;
            fly.Height = 2;
            // The expected z is 2·cos(elapsed/Speed), with elapsed counted from this time, so
            // Height gives the swing and Speed divides the time.
            float start = Time.time;
            var seen = new List<float>();
            for (int i = 0; i < 4; i++)
            {
                host.Execute("wait 0.3");
                Vector3 p = fly.transform.localPosition;
                Assert.Equal(2 * Math.Cos((Time.time - start) / 0.2), p.z, 3);
                Assert.Equal(0, p.x);
                seen.Add(p.z);
            }
            // With each wait exactly 0.3 s, the four samples are 2·cos(1.5, 3, 4.5, 6) ≈ 0.14,
            // -1.98, -0.42, 1.92, so both bounds are reached.
            Assert.Contains(seen, z => z < -1);
            Assert.Contains(seen, z => z > 1);
        }

        [Fact]
        public void LazyLoadShowsAfterDelayAndHidesOnDisable()
        {
            var host = Game.Start();
            var shown = new GameObject("shown");
            var owner = new GameObject("lazy");
            // The owner stays inactive while the component is added, so it is enabled only after
            // GO and TimeDelay are set.
            owner.SetActive(false);
            var lazy = owner.AddComponent<LazyLoad>();
            lazy.GO = shown;
            lazy.TimeDelay = 0.3f;
            owner.SetActive(true);
            Assert.False(shown.activeSelf);
            host.Execute("wait 0.2");
            Assert.False(shown.activeSelf);
            host.Execute("wait 0.2");
            Assert.True(shown.activeSelf);

            owner.SetActive(false);
            // Disabling the owner hides the target at once, with no delay.
            Assert.False(shown.activeSelf);
            owner.SetActive(true);
            host.Execute("wait 0.1");
            owner.SetActive(false);
            owner.SetActive(true);
            // At this point 0.35 s have passed since the re-enable at the earlier SetActive(true).
            // The target is still hidden, which shows the disable cancelled that pending delay and
            // the last enable restarted the 0.3 s count.
            host.Execute("wait 0.25");
            Assert.False(shown.activeSelf);
            host.Execute("wait 0.1");
            Assert.True(shown.activeSelf);
        }

        [Fact]
        public void SetCanvasBoundsAnchorsToTheSafeArea()
        {
            var host = Game.Start(1000, 500);
            var panel = new GameObject("SafePanel").AddComponent<RectTransform>();
            panel.anchorMin = new Vector2(0.2f, 0.3f);
            panel.anchorMax = new Vector2(0.6f, 0.7f);
            new GameObject("Canvas").AddComponent<SetCanvasBounds>().panel = panel;
            host.Execute("wait");
            // On the 1000x500 screen the anchors become 0..1, so the test expects the safe area to
            // cover the whole screen.
            Assert.Equal(Vector2.zero, panel.anchorMin);
            Assert.Equal(new Vector2(1, 1), panel.anchorMax);

            panel.anchorMax = new Vector2(0.5f, 0.5f);
            host.Execute("wait");
            // A manual anchor change stays in place over a frame. The anchors are only rewritten
            // after the resolution changes below.
            Assert.Equal(new Vector2(0.5f, 0.5f), panel.anchorMax);
            Screen.SetResolution(800, 600, false);
            host.Execute("wait");
            Assert.Equal(new Vector2(1, 1), panel.anchorMax);
        }

        [Fact]
        public void IceOffsetFollowsTheParentMesh()
        {
            var host = Game.Start();
            var offsets = new List<Func<float>>();
            // Each tuple is (triangle index count, use a SkinnedMeshRenderer, keep the mesh
            // readable).
            foreach (var (indices, skinned, readable) in new[] { (600, false, true), (300, true, true), (1200, false, true), (600, false, false) })
            {
                var mesh = new Mesh();
                // Only the length of the index array matters here. Its entries are all zero.
                mesh.triangles = new int[indices];
                if (!readable)
                    mesh.UploadMeshData(true);
                var parent = new GameObject("mine");
                if (skinned)
                    parent.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
                else
                    parent.AddComponent<MeshFilter>().sharedMesh = mesh;
                var ice = new GameObject("ice");
                ice.transform.parent = parent.transform;
                var fade = ice.AddComponent<FadeInOutShaderFloat>();
                fade.MaxFloat = 1;
                ice.AddComponent<IceOffsetBehaviour>();
                // MaxFloat is read through a closure, so the values are taken after the wait, once
                // the offset behaviour has run.
                offsets.Add(() => fade.MaxFloat);
            }
            host.Execute("wait");
            // Expected results: 600 indices on a MeshFilter give 0.1, the skinned and unreadable
            // meshes give 0, and 1200 indices keep the starting 1.
            Assert.Equal(0.1f, offsets[0](), 4);
            Assert.Equal(0, offsets[1]());
            Assert.Equal(1, offsets[2]());
            Assert.Equal(0, offsets[3]());
        }
        [Fact]
        public void BlackEffectTintsThroughTheCameraWithCountClamped()
        {
            Game.Start();
            var effect = Camera.main.gameObject.AddComponent<BlackEffect>();
            effect.TintShader = Resources.Load<Shader>("Shaders/Tint");
            effect.count = 1.7f;
            // Rendering runs the effect, which writes count into the material clamped to 0..1: 1.7
            // gives 1 and -0.2 gives 0.
            Camera.main.Render();
            Assert.Equal(1, effect.TintMaterial.GetFloat("count"));
            effect.count = -0.2f;
            Camera.main.Render();
            Assert.Equal(0, effect.TintMaterial.GetFloat("count"));

            // A second effect with no TintShader turns itself off on the next render. The first
            // one stays enabled.
            var unshaded = Camera.main.gameObject.AddComponent<BlackEffect>();
            Camera.main.Render();
            Assert.False(unshaded.enabled);
            Assert.True(effect.enabled);
        }

        [Fact]
        public void MathExtraAndTransformExtensionsRules()
        {
            Game.Start();
            Assert.Equal(new Vector3(1.2f, 0, 0), MathExtra.Verlet(Vector3.zero, new Vector3(1, 0, 0), Vector3.zero));
            // The float overload folds angles: 540 gives 180, 270 gives -90, and -180 stays -180.
            Assert.Equal(180, MathExtra.GetDegree(540f));
            Assert.Equal(-180, MathExtra.GetDegree(-180f));
            Assert.Equal(-90, MathExtra.GetDegree(270f));
            // The vector overload measures 0..360 from +x: (1,-1) gives 315 and (-1,1) gives 135.
            // The zero vector yields 180, not 0.
            Assert.Equal(225, MathExtra.GetDegree(new Vector2(-1, -1)), 3);
            Assert.Equal(315, MathExtra.GetDegree(new Vector2(1, -1)), 3);
            Assert.Equal(135, MathExtra.GetDegree(new Vector2(-1, 1)), 3);
            Assert.Equal(180, MathExtra.GetDegree(Vector2.zero));
            Assert.Equal(0, MathExtra.GetDegree(new Vector2(2, 0)));
            Assert.Equal(11, MathExtra.Dot(new Vector2(1, 2), new Vector2(3, 4)));
            // With amplitude-like inputs 1 and 2, e and π/2, the result is x = 1 and y = 2/e ≈
            // 0.7358.
            Vector2 swing = MathExtra.Damping(1, 2, (float)Math.E, (float)Math.PI / 2);
            Assert.Equal(1, swing.x);
            Assert.Equal(2 / Math.E, swing.y, 4);

            var parent = new GameObject("parent").transform;
            parent.position = new Vector3(10, 5, 0);
            var child = new GameObject("child").transform;
            // With worldPositionStays false the child sits at local zero, so its world position is
            // the parent's (10,5,0).
            child.SetParent(parent, false);
            child.localEulerAngles = new Vector3(10, 20, 30);
            // The named argument changes only y. x and z keep 10 and 30.
            child.SetLocalEulerAngles(y: 90);
            Assert.Equal(10, child.localEulerAngles.x, 3);
            Assert.Equal(90, child.localEulerAngles.y, 3);
            Assert.Equal(30, child.localEulerAngles.z, 3);
            // SetPosition sets world x only. The local offset becomes 3 − 10 = −7, and y and z
            // follow the parent.
            child.SetPosition(x: 3);
            Assert.Equal(new Vector3(3, 5, 0), child.position);
            Assert.Equal(new Vector3(-7, 0, 0), child.localPosition);
        }

        [Fact]
        public void UnityEventWithRaycastHitHandsTheHitToItsListener()
        {
            Game.Start();
            var ground = GameObject.FindGameObjectWithTag("Ground").GetComponent<BoxCollider>();
            RaycastHit hit;
            // A downward ray from (3,10,-2) must hit the ground box within 100 units to give the
            // event a real hit.
            Assert.True(ground.Raycast(new Ray(new Vector3(3, 10, -2), new Vector3(0, -1, 0)), out hit, 100));
            var onHit = new UnityEventWithRaycastHit();
            var got = new List<RaycastHit>();
            // The method group got.Add is the listener, so each Invoke appends the hit it
            // receives.
            onHit.AddListener(got.Add);
            onHit.Invoke(hit);
            Assert.Single(got);
            Assert.Equal(hit.point, got[0].point);
        }

        [Fact]
        public void EquipmentCreatStaysWithinItsRanges()
        {
            Game.Start();
            foreach (int lv in new[] { 1, 10 })
            {
                PlayerInfo.Instance.Lv = lv;
                for (int i = 0; i < 200; i++)
                {
                    var e = new Equipment();
                    e.Creat();
                    // StarLv stays within lv±2 and never below 1: level 1 allows 1..3, level 10
                    // allows 8..12. The 200 rounds per level expose many outcomes.
                    Assert.InRange(e.StarLv, Math.Max(1, lv - 2), lv + 2);
                    Assert.InRange(e.Rarity, 0, 3);
                    Assert.Equal(1, e.Lv);
                    // AttributeID is padded to six digits, and each digit flags one stat. For
                    // example, 102001 gives nonzero Health and Dodge and zero Attack.
                    int[] digits = Array.ConvertAll(e.AttributeID.ToString("000000").ToCharArray(), c => c - '0');
                    Assert.Equal(digits[0] > 0, e.Health > 0);
                    Assert.Equal(digits[1] > 0, e.Attack > 0);
                    Assert.Equal(digits[5] > 0, e.Dodge > 0);
                    // Star levels 1, 2 and 3 carry Exp 10, 12 and 14.
                    if (e.StarLv <= 3)
                        Assert.Equal(new[] { 10, 12, 14 }[e.StarLv - 1], e.Exp);
                }
            }
        }

        [Fact]
        public void AfterRateAppTheMenuNoLongerAsksForARating()
        {
            var host = Game.Start();
            host.Execute("GameManager RateApp");
            for (int i = 0; i < 3; i++)
            {
                host.Execute("MainView onShopView");
                host.Execute("wait 0.3");
                host.Execute("Canvas onShowView MainView");
                host.Execute("wait 0.3");
                // After RateApp, every return from the shop to MainView leaves RateUsView
                // inactive, which the show command reports with text starting "no active".
                Assert.StartsWith("no active", host.Execute("show Canvas/RateUsView"));
            }
        }

        [Fact]
        public void FetchGiftboxGivesTheGiftOnceDue()
        {
            var host = Game.Start();
            var gm = GameManager.Instance;
            int gold = gm.PlayerGolds, diamonds = gm.PlayerDiamonds;
            NetworkManager.Instance.FetchGiftbox();
            host.Execute("wait");
            // A new device has a gift due, so the first fetch clears noGift, credits GiftGold and
            // GiftDiamond, and sets GiftboxTime.
            Assert.Equal(0, gm.noGift);
            Assert.True(gm.GiftGold > 0);
            Assert.Equal(gold + gm.GiftGold, gm.PlayerGolds);
            Assert.Equal(diamonds + gm.GiftDiamond, gm.PlayerDiamonds);
            Assert.True(gm.GiftboxTime > 0);

            gold = gm.PlayerGolds;
            NetworkManager.Instance.FetchGiftbox();
            host.Execute("wait");
            // An immediate second fetch is not due: noGift becomes 1, GiftGold is zeroed and gold
            // is unchanged.
            Assert.Equal(1, gm.noGift);
            Assert.Equal(0, gm.GiftGold);
            Assert.Equal(gold, gm.PlayerGolds);
        }

        [Fact]
        public void SubmitScoreAddsTheLevelGold()
        {
            var host = Game.Start();
            int gold = GameManager.Instance.PlayerGolds;
            NetworkManager.Instance.SubmitScore(2, 120, 300, 3);
            host.Execute("wait");
            // The second argument, 120, is the gold added for the level.
            Assert.Equal(gold + 120, GameManager.Instance.PlayerGolds);
        }

        [Fact]
        public void EvalMapSetsTheFightMapLimits()
        {
            var host = Game.Start();
            bool evaled = false;
            // The MapEvaled event must fire once the reply is applied to fightMap.
            EventManager.StartListening(EventManager.MapEvaled, () => evaled = true);
            NetworkManager.Instance.EvalMap(1500, 12);
            host.Execute("wait");
            Assert.True(evaled);
            OnlineFightMap map = GameManager.Instance.fightMap;
            Assert.Equal(1500, map.money);
            Assert.Equal(12, map.soldierCount);
            Assert.True(map.time > 0);
        }

        [Fact]
        public void GraphUpdateIsRevertedWhenItCutsTheNodesApart()
        {
            var astar = new AstarPath();
            var n = new GraphNode[5];
            for (int i = 0; i < n.Length; i++)
                astar.nodes.Add(n[i] = new GraphNode());
            // Nodes 0-1-2-3 form a ring, and 2 also links to the unwalkable node 4. FloodFill
            // gives the ring nodes their areas.
            n[0].Connect(n[1]);
            n[1].Connect(n[2]);
            n[2].Connect(n[3]);
            n[3].Connect(n[0]);
            n[2].Connect(n[4]);
            n[4].Walkable = false;
            astar.FloodFill();

            // Blocking node 1 leaves the path 0-3-2, so the update is kept.
            Assert.True(GraphUpdateUtilities.UpdateGraphsNoBlock(new GraphUpdateObject(n[1]), n[0], n[2]));
            Assert.False(n[1].Walkable);
            // Blocking node 3 as well would split 0 from 2. The call returns false, restores node
            // 3 and keeps 0 and 2 in one area.
            Assert.False(GraphUpdateUtilities.UpdateGraphsNoBlock(new GraphUpdateObject(n[3]), n[0], n[2]));
            Assert.True(n[3].Walkable);
            Assert.Equal(n[0].Area, n[2].Area);
            Assert.True(GraphUpdateUtilities.UpdateGraphsNoBlock(new GraphUpdateObject(n[1]) { setWalkability = true }, n[0], n[2], true));
            Assert.False(n[1].Walkable);
            // With node 4 unwalkable as an endpoint, the update is refused and node 3 is restored.
            Assert.False(GraphUpdateUtilities.UpdateGraphsNoBlock(new GraphUpdateObject(n[3]), n[2], n[4]));
            Assert.True(n[3].Walkable);
        }

        [Fact]
        public void LockFreeStackKeepsEveryPushedPath()
        {
            var stack = new LockFreeStack();
            var first = new Path();
            var second = new Path();
            stack.Push(first);
            stack.Push(second);
            // PopAll returns the newest path and empties the stack. Older paths follow through
            // next in reverse push order.
            Assert.Same(second, stack.PopAll());
            Assert.Same(first, second.next);
            Assert.Null(first.next);
            Assert.Null(stack.PopAll());

            // 4000 concurrent pushes must all be returned by one PopAll, leaving head null.
            Parallel.For(0, 4000, i => stack.Push(new Path()));
            int count = 0;
            for (Path p = stack.PopAll(); p != null; p = p.next)
                count++;
            Assert.Equal(4000, count);
            Assert.Null(stack.head);
        }

        [Fact]
        public void UnityReferenceHelperMakesANewGuidOnAClash()
        {
            Game.Start();
            var prefab = new GameObject("AstarPath");
            string guid = prefab.AddComponent<UnityReferenceHelper>().GetGUID();
            Assert.False(string.IsNullOrEmpty(guid));
            Resources.Register("Prefabs/AstarPath", prefab);
            // The first instance keeps the prefab's GUID. The second clashes with it and gets a
            // new, non-empty one.
            var first = Object.Instantiate(prefab).GetComponent<UnityReferenceHelper>();
            var second = Object.Instantiate(prefab).GetComponent<UnityReferenceHelper>();
            Assert.Equal(guid, first.GetGUID());
            Assert.False(string.IsNullOrEmpty(second.GetGUID()));
            Assert.NotEqual(guid, second.GetGUID());
        }
    }
}
