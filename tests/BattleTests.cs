/*
 * Plays whole battles through the host's text commands and direct GameManager calls, and checks
 * placement, targeting, damage, unit abilities, projectiles and the saving of maps. Each test
 * starts its own game with Game.Start; Plot also sets the model and enters the plot. Put places
 * units on board cells, and one frame runs with "wait" before stats are overwritten by hand ahead
 * of StartGame, so outcomes do not rest on chance. Gm reads GameManager.Instance on every use and
 * never caches it, so it always gives whatever instance is current.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        static GameManager Gm { get { return GameManager.Instance; } }

        /// <summary>
        /// Starts a new game, sets gameModel (Sandbox unless given) and only then calls StartPlot,
        /// the same order the level and upload tests keep.
        /// </summary>
        static GameHost Plot(string model = "Sandbox")
        {
            GameHost g = Game.Start();
            g.Execute("set GameManager gameModel " + model);
            g.Execute("GameManager StartPlot");
            return g;
        }

        /// <summary>Places a unit on board cell (x, y) as LoadMapJson does; null when refused.</summary>
        static GameUnit Put(int x, int y, UnitType t)
        {
            // The world point comes from MapToWorld for this cell and type; AddOrDestroyUnit can
            // also remove a unit already covering that spot (as the placement test shows), and Put
            // then gives null.
            Gm.AddOrDestroyUnit(Gm.MapToWorld(x, y, (int)t), (int)t, 0);
            GameUnit u;
            Gm.MapUnits.TryGetValue(new Vector2(x, y), out u);
            // A unit counts only if it sits at exactly (x, y) and has type t, so a refusal, a
            // removal or a different unit at that key all give null.
            return u != null && u.unitID == t ? u : null;
        }

        static bool Used(int x, int y, UnitType t)
        {
            Vector2 shift;
            // The shift that IsCellsUsed writes out is not needed here and is dropped.
            return TerrainGrid.Active.IsCellsUsed(new Vector2(x, y), (int)t, out shift);
        }

        static bool Shown(string view)
        {
            // Only an object found under this name and active together with all its parents counts
            // as shown.
            GameObject go = GameObject.Find(view);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void PracticeBattleFromTapsEndsWithVictor()
        {
            GameHost g = Game.Start();
            g.Execute("MainView onGameButton 0");
            g.Execute("wait 0.5");
            Assert.True(Shown("BattleView"));
            g.Execute("GameManager StartPlot");
            Assert.False(BattleManager.Active.AddUnits(9, 0, new Vector2(39, 22), 0));   // no prefab for id 9
            g.Execute("set GameManager CurrentUnit 26");
            // Unit 26 is tapped once at 515 420 and twice at 382 360; afterwards the map must hold
            // only cell (39, 22), and IsUnitExist must still answer False.
            g.Execute("tap 515 420");
            g.Execute("tap 382 360");
            g.Execute("tap 382 360");
            Assert.Equal(new[] { new Vector2(39, 22) }, Gm.MapUnits.Keys.ToArray());
            Assert.Equal("False", g.Execute("GameManager IsUnitExist"));

            g.Execute("set GameManager CurrentUnit 1");
            g.Execute("tap 765 420");
            Assert.Equal(UnitType.Farmer, Gm.MapUnits[new Vector2(78, 22)].unitID);
            // Once the Farmer stands at (78, 22), IsUnitExist turns True.
            Assert.Equal("True", g.Execute("GameManager IsUnitExist"));
            g.Execute("GameManager StartGame");
            Assert.Equal(GameState.Fight, Gm.gameState);
            // Thirty seconds of fight must end the game with team 0 the winner and a single Giant
            // as the only unit left.
            g.Execute("wait 30");
            Assert.Equal(GameState.Over, Gm.gameState);
            Assert.Equal(0, Gm.victorTeam);
            Assert.Equal(UnitType.Giant, BattleManager.Active.AllUnits.Single().unitID);
        }

        [Fact]
        public void PlacementClaimsTogglesAndRejects()
        {
            GameHost g = Plot();
            GameUnit w = Put(20, 30, UnitType.Warrior);
            Assert.NotNull(w);
            Assert.True(Used(20, 30, UnitType.Warrior));
            // Claiming cells adds indices to submesh 1 of the first grid's mesh: 24 of them, that
            // is eight triangles, for this Warrior.
            Assert.Equal(24, TerrainGrid.Active.go_Grids[0].GetComponent<MeshFilter>().mesh.GetTriangles(1).Length);
            // Both another type and the same type one cell diagonally off overlap the Warrior and
            // are refused, so one unit remains.
            Assert.Null(Put(21, 31, UnitType.Archer));
            Assert.Null(Put(21, 31, UnitType.Warrior));
            Assert.Single(Gm.MapUnits);

            // A call at (19, 31) with type 2 overlaps the Warrior and removes it without placing
            // anything, which frees its cells and empties submesh 1 again.
            Gm.AddOrDestroyUnit(Gm.MapToWorld(19, 31, 2), 2, 0);
            Assert.Empty(Gm.MapUnits);
            Assert.False(Used(20, 30, UnitType.Warrior));
            Assert.Empty(TerrainGrid.Active.go_Grids[0].GetComponent<MeshFilter>().mesh.GetTriangles(1));

            // A Warrior is refused at x 0, at x 59 and at y 63, and a Giant at x 118; a Giant at x
            // 117 is placed and joins team 1.
            Assert.Null(Put(0, 30, UnitType.Warrior));
            Assert.Null(Put(59, 30, UnitType.Warrior));
            Assert.Null(Put(30, 63, UnitType.Warrior));
            Assert.Null(Put(118, 30, UnitType.Giant));
            Assert.Equal(1, Put(117, 30, UnitType.Giant).team);

            // With these arguments BudgetUnitsMoney clears isAllowRedPutUnit. A tap then places
            // nothing and claims no cells, while Put, which calls AddOrDestroyUnit directly, still
            // places at (80, 30).
            g.Execute("set GameManager CurrentUnit 2");
            g.Execute("GameManager BudgetUnitsMoney 0 0 10 5 0");
            Assert.False(Gm.isAllowRedPutUnit);
            g.Execute("tap 515 420");
            Assert.False(Gm.MapUnits.ContainsKey(new Vector2(39, 22)));
            Assert.False(Used(39, 22, UnitType.Warrior));
            Assert.NotNull(Put(80, 30, UnitType.Warrior));
            // With 100 as the third argument, the tap at 515 420 succeeds and the unit joins team
            // 0.
            g.Execute("GameManager BudgetUnitsMoney 0 0 100 5 0");
            g.Execute("tap 515 420");
            Assert.Equal(0, Gm.MapUnits[new Vector2(39, 22)].team);
            // This budget call both clears the flag and takes away the unit at (39, 22).
            g.Execute("GameManager BudgetUnitsMoney 80 2 100 1 0");
            Assert.False(Gm.isAllowRedPutUnit);
            Assert.False(Gm.MapUnits.ContainsKey(new Vector2(39, 22)));
        }

        [Fact]
        public void TargetsNearestByTreeWithRangeLimitAndRaiderAtRandom()
        {
            GameHost g = Plot();
            GameUnit w = Put(50, 20, UnitType.Warrior);
            GameUnit a1 = Put(50, 30, UnitType.Archer);
            GameUnit a2 = Put(50, 34, UnitType.Archer);
            GameUnit raider = Put(20, 50, UnitType.Horseman);
            GameUnit far = Put(110, 55, UnitType.Giant);
            GameUnit f = Put(64, 30, UnitType.Farmer);
            GameUnit s = Put(66, 20, UnitType.Swordsman);
            // This Warrior is never named again, but it is the fourth far-side unit, alongside
            // far, f and s, that the raider can pick below.
            Put(90, 8, UnitType.Warrior);
            g.Execute("wait");
            // This is set after one frame and before StartGame, so the first targeting already
            // sees f's MaxRangeAttacker at 0.
            f.MaxRangeAttacker = 0;
            Gm.StartGame();

            // The Warrior takes s and a1 takes f. a2 is closer to f (about 14.6 cells, against
            // 21.3 to s) but gets s while f's MaxRangeAttacker is 0.
            Assert.Same(s, w.target);
            Assert.Same(f, a1.target);
            Assert.Same(s, a2.target);
            f.MaxRangeAttacker = 5;
            // With the limit raised to 5, the ranged lookup from a2's position returns f.
            Assert.Same(f, BattleManager.Active.GetTeam(0).GetTargetForRange(a2.transform.position));
            // A point one unit forward of the raider is nearest the raider itself, and team 1's
            // lookup returns it.
            Assert.Same(raider, BattleManager.Active.GetTeam(1).GetTarget(raider.transform.position + Vector3.forward));

            HashSet<GameUnit> picked = new HashSet<GameUnit>();
            // Sixty refinds must reach all four far-side units. If the pick were uniform, the
            // chance of missing one would be at most 4 × 0.75^60, about 1.3e-7.
            for (int i = 0; i < 60; i++)
            {
                raider.RefindTarget();
                picked.Add(raider.target);
            }
            Assert.Equal(4, picked.Count);

            // no enemy left that can be hurt: the side has won, and it has no tree to look targets up in
            Team left = BattleManager.Active.GetTeam(0);
            foreach (GameUnit u in left.targets) u.isHurt = false;
            left.Rebuild();
            left.FindTargets();
            Assert.Equal((GameState.Over, 0), (Gm.gameState, Gm.victorTeam));
        }

        [Fact]
        public void DamageHonoursDodgeCritShieldAndSplash()
        {
            GameHost g = Plot();
            GameUnit a = Put(40, 30, UnitType.Warrior);
            GameUnit b = Put(80, 30, UnitType.Warrior);
            GameUnit c = Put(80, 34, UnitType.Farmer);
            g.Execute("wait");
            // A fixed attack of 10, no crit and no dodge make every hit exact.
            a.AttackForceMin = a.AttackForceMax = 10;
            a.Crit = 0;
            b.Dodge = c.Dodge = 0;
            b.ShieldValue = 3;
            c.ShieldValue = 0;
            float life = b.MaxLife;

            b.ApplyDamage(a);
            // Against a shield of 3, a hit of 10 takes 7.
            Assert.Equal(life -= 7, b.Life);
            b.Dodge = 1;
            b.ApplyDamage(a);
            Assert.Equal(life, b.Life);
            b.Dodge = 0;
            a.Crit = 1;
            a.CritTimes = 2;
            b.ApplyDamage(a);
            // A sure crit with CritTimes 2 takes 10 × 2 − 3 = 17.
            Assert.Equal(life -= 17, b.Life);
            b.ShieldValue = 50;
            // A shield of 50 outweighs the 20-point crit, yet the hit still takes 1.
            b.ApplyDamage(a);
            Assert.Equal(life -= 1, b.Life);
            // With no DamageRange set, the Farmer 4 cells from b is untouched.
            Assert.Equal(c.MaxLife, c.Life);

            a.DamageRange = 3;
            b.ShieldValue = 0;
            b.ApplyDamage(a);
            // With DamageRange 3 the splash reaches that Farmer, which takes the whole crit of 20
            // against its shield of 0.
            Assert.Equal(c.MaxLife - 20, c.Life);
            // At 1 life the next hit kills b, and a dead unit must leave AllUnits.
            b.Life = 1;
            b.ApplyDamage(a);
            Assert.True(b.IsDead());
            Assert.DoesNotContain(b, BattleManager.Active.AllUnits);
        }

        [Fact]
        public void PriestHealsPriestessShieldsShamanBuffs()
        {
            GameHost g = Plot();
            GameUnit w = Put(40, 26, UnitType.Warrior);
            GameUnit priest = Put(40, 30, UnitType.ShadowMage);
            GameUnit priestess = Put(40, 34, UnitType.BeastKing);
            GameUnit shaman = Put(40, 38, UnitType.Prophet);
            GameUnit enemy = Put(110, 30, UnitType.Farmer);
            g.Execute("wait");
            GameUnit[] team = { w, priest, priestess, shaman };
            // Speed 0 keeps the Warrior and the distant Farmer apart, so the state is still Fight
            // at the end.
            w.Speed = enemy.Speed = 0;
            priest.AttackForceMin = priest.AttackForceMax = 10;
            priest.Crit = 0;
            // The Warrior starts 15 points short. It must be within 3 to 5 of full 0.2 s into the
            // fight, a gain of 10 to 12, and full by 1.7 s.
            w.Life = w.MaxLife - 15;
            // These are the totals before the fight, kept to show a shield gain and one unit's
            // attack raised to exactly 1.2 times its start.
            float shields = team.Sum(u => u.ShieldValue);
            float[] attack = team.Select(u => u.AttackForceMin).ToArray();

            g.Execute("GameManager StartGame");
            g.Execute("wait 0.2");
            Assert.InRange(w.Life, w.MaxLife - 5, w.MaxLife - 3);
            g.Execute("wait 1.5");
            Assert.Equal(w.MaxLife, w.Life);
            Assert.True(team.Sum(u => u.ShieldValue) > shields);
            Assert.Contains(team, u => System.Math.Abs(u.AttackForceMin - attack[System.Array.IndexOf(team, u)] * 1.2f) < 0.001f);
            Assert.Equal(GameState.Fight, Gm.gameState);
        }

        [Fact]
        public void DryadSlowsAndWitchCursesWithoutStacking()
        {
            GameHost g = Plot();
            GameUnit dryad = Put(57, 20, UnitType.Knight);
            GameUnit giant = Put(62, 20, UnitType.Giant);
            GameUnit witch = Put(57, 40, UnitType.Demon);
            GameUnit w = Put(61, 40, UnitType.Warrior);
            g.Execute("wait");
            // These are the values before the fight, used to measure the Knight's slow on the
            // Giant and the Demon's effect on the Warrior's shield.
            float speed = giant.Speed, interval = giant.AttackInterval, own = dryad.Speed, shield = w.ShieldValue;
            witch.AttackForceMin = witch.AttackForceMax = 10;
            witch.Crit = w.Dodge = 0;

            g.Execute("GameManager StartGame");
            g.Execute("wait 2");
            Assert.Same(giant, dryad.target);
            // The Giant loses 1 speed and gains 1 s of AttackInterval, while the Knight's own
            // speed is unchanged.
            Assert.Equal(speed - 1, giant.Speed);
            Assert.Equal(interval + 1, giant.AttackInterval);
            Assert.Equal(own, dryad.Speed);
            // The shield is halved once, not again on each hit. The first hit meets the whole
            // shield and the next only half, so a shield of 4 would let the two hits take 6 + 8 =
            // 14.
            Assert.Equal(shield / 2, w.ShieldValue);
            float hits = (10 - shield) + (10 - shield / 2);
            Assert.InRange(w.Life, w.MaxLife - hits - 4.5f, w.MaxLife - hits - 3);

            // Killing the Knight with the Giant's own blow must lift the slow within 3.5 s.
            dryad.Dodge = 0;
            dryad.Life = 1;
            dryad.ApplyDamage(giant);
            g.Execute("wait 3.5");
            Assert.Equal(speed, giant.Speed);
            Assert.Equal(interval, giant.AttackInterval);
        }

        /// <summary>Runs frames until a projectile is in flight, and gives it.</summary>
        static FireBall NextBall(GameHost g)
        {
            FireBall ball = null;
            // There is no frame limit: the loop runs until some FireBall sits under Gm.Weapons, so
            // it would not end if none were fired.
            while (ball == null) { g.Execute("wait"); ball = Gm.Weapons.GetComponentsInChildren<FireBall>().FirstOrDefault(); }
            return ball;
        }

        [Fact]
        public void FarAttackerHitsThroughFireBall()
        {
            GameHost g = Plot();
            GameUnit wizard = Put(56, 30, UnitType.Wizard);
            GameUnit giant = Put(64, 30, UnitType.Giant);
            g.Execute("wait");
            giant.Speed = 0;
            g.Execute("GameManager StartGame");
            g.Execute("wait 0.4");
            // After 0.4 s exactly one ball is in flight, carrying its attacker and target, and the
            // Giant is still unhurt, so the damage lands on impact and not at launch.
            FireBall ball = Gm.Weapons.GetComponentsInChildren<FireBall>().Single();
            Assert.Same(wizard, ball.attacker);
            Assert.Same(giant, ball.target);
            Assert.Equal(giant.MaxLife, giant.Life);
            g.Execute("wait 1.2");
            Assert.Empty(Gm.Weapons.GetComponentsInChildren<FireBall>());
            // 1.2 s later the ball is gone and the Giant has lost between 14 and 37 points.
            Assert.InRange(giant.Life, giant.MaxLife - 30 * 1.5f + 8, giant.MaxLife - 22 + 8);

            // the next ball, slowed to steps of 0.02, hits once it is 0.22 from the giant's body
            ball = NextBall(g);
            ball.speed = 1;
            float reach = 0;
            // reach is taken before each frame, so the last value kept is the distance at the step
            // that hit. ball != null turns false once the ball is destroyed, since
            // UnityEngine.Object equality treats a destroyed object as null.
            while (ball != null) { reach = (ball.transform.position - giant.transform.position).magnitude - giant.GetRadius(); g.Execute("wait"); }
            Assert.InRange(reach, 0.22f, 0.25f);

            // a ball whose target died on the way does no harm
            ball = NextBall(g);
            ball.distance = 100;   // in reach at its next step
            giant.Life = 0;
            g.Execute("wait");
            // With its target at 0 life the ball vanishes in that same frame, and the Giant's life
            // stays at 0.
            Assert.True(ball == null);
            Assert.Equal(0, giant.Life);
        }

        [Fact]
        public void ZombieRegeneratesAndBerserkerSpeedsUp()
        {
            GameHost g = Plot();
            RecBloodUnit zombie = (RecBloodUnit)Put(20, 10, UnitType.Zombie);
            GameUnit berserker = Put(58, 40, UnitType.Berserker);
            GameUnit giant = Put(62, 40, UnitType.Giant);
            g.Execute("wait");
            zombie.Speed = giant.Speed = 0;
            // With RecBloodValue 10 against 25 missing, the zombie gains 10 by 0.1 s and is full
            // by 2.6 s, never going above MaxLife.
            zombie.RecBloodValue = 10;
            zombie.Life = zombie.MaxLife - 25;
            // An AttackInterval of 2 must read 1.98 after the first attack and 1.96 after the
            // second, compared to 3 decimals.
            berserker.AttackInterval = 2;

            g.Execute("GameManager StartGame");
            g.Execute("wait 0.1");
            Assert.Equal(zombie.MaxLife - 15, zombie.Life);
            Assert.Equal(1.98f, berserker.AttackInterval, 3);   // one attack so far
            g.Execute("wait 2.5");
            Assert.Equal(zombie.MaxLife, zombie.Life);
            Assert.Equal(1.96f, berserker.AttackInterval, 3);   // a second one, 1.98 s later
        }

        [Fact]
        public void PvpAgainstUploadedMapLostAndWon()
        {
            for (int round = 0; round < 2; round++)
            {
                // a new defender each round: the freshest map at 0 cups is the one the server picks
                GameHost b = Plot("Upload");
                Put(98, 32, UnitType.Warrior);
                Put(78, 22, UnitType.Farmer);
                b.Execute("GameManager SaveOnlineMap 30 2");
                b.Execute("wait");

                // A second host attacks, and Gm now gives its manager. Game button 1 opens
                // BattleView, and LoadMapJson must bring in only units on the far half, with x
                // above 58.
                GameHost a = Game.Start();
                a.Execute("MainView onGameButton 1");
                a.Execute("wait 0.5");
                Assert.True(Shown("BattleView"));
                a.Execute("GameManager StartPlot");
                a.Execute("GameManager LoadMapJson");
                Assert.NotEmpty(Gm.MapUnits);
                Assert.All(Gm.MapUnits.Keys, k => Assert.True(k.x > 58));
                a.Execute("set GameManager CurrentUnit 4");
                a.Execute("tap 898 360");
                // Round 1 adds a unit at 515 420, makes team 0 all but unkillable and leaves the
                // defenders at 1 life with no dodge, so that round is won.
                if (round == 1)
                {
                    a.Execute("tap 515 420");
                    a.Execute("wait");
                    foreach (GameUnit u in BattleManager.Active.AllUnits)
                    {
                        if (u.team == 0) u.Life = u.MaxLife = 100000;
                        else { u.Life = 1; u.Dodge = 0; }
                    }
                }
                // Every team 0 unit must stand at a world x below 0, and every other unit at 0 or
                // above.
                Assert.All(Gm.MapUnits.Values, u => Assert.Equal(u.team == 0, u.transform.position.x < 0));
                a.Execute("GameManager StartGame");
                a.Execute("wait 40");
                Assert.Equal(GameState.Over, Gm.gameState);
                Assert.True(Shown("GameOverView"));
                // The lost round must give one attack loss, a prize of 10, no cups and the guide
                // at the given step.
                if (round == 0)
                {
                    Assert.Equal(1, Gm.victorTeam);
                    Assert.Equal(1, Gm.PlayerAttackLose);
                    Assert.Equal(10, Gm.PlayerPrize);
                    Assert.Equal(0, Gm.PlayerCups);
                    Assert.Equal("Battle2Progress3", GuideManager.Instance.step);
                }
            }
            // These checks run after the won round: victor 0, one attack win, at least 20 cups and
            // a prize of at least 50.
            Assert.Equal(0, Gm.victorTeam);
            Assert.Equal(1, Gm.PlayerAttackWin);
            Assert.True(Gm.PlayerCups >= 20 && Gm.PlayerPrize >= 50);
        }

        [Fact]
        public void LevelFromResourcesKeepsLimitsAndEnds()
        {
            GameHost g = Game.Start();
            g.Execute("MainView onGameButton 2");
            g.Execute("wait 0.5");
            g.Execute("set GameManager gameModel Level");
            g.Execute("GameManager StartPlot");
            g.Execute("GameManager LoadLevelMapJson 1");
            // Level 1's JSON sets these limits and star thresholds and places five team-1 units on
            // the far half.
            Assert.Equal(new[] { 150, 8, 50, 100, 150 }, new[] { Gm.MoneyLimit, Gm.SoliderCountLimit, Gm.OneStarCondintion, Gm.TwoStarCondintion, Gm.ThreeStarCondintion });
            Assert.Equal(5, Gm.MapUnits.Count(p => p.Key.x > 58 && p.Value.team == 1));
            g.Execute("set GameManager CurrentUnit 1");
            // Two taps with unit 1 leave 6 units in all, only one more than the level placed.
            g.Execute("tap 898 300");
            g.Execute("tap 382 360");
            Assert.Equal(6, Gm.MapUnits.Count);
            g.Execute("GameManager StartGame");
            g.Execute("wait 30");
            Assert.Equal(1, Gm.victorTeam);
            Assert.True(Shown("GameOverView"));
        }

        [Fact]
        public void DefenceMapUploadedReloadedAndCleared()
        {
            GameHost g = Plot("Upload");
            g.Execute("set GameManager CurrentUnit 2");
            g.Execute("tap 382 360");
            g.Execute("tap 898 360");
            // Only (98, 32) stays taken after the two taps.
            Assert.Equal(new[] { new Vector2(98, 32) }, Gm.MapUnits.Keys.ToArray());
            g.Execute("GameManager SaveOnlineMap 20 1");
            g.Execute("wait");

            // Build makes a new host for the same server and device id. The saved map's money is
            // there at once, but the board stays empty until LoadOnlineMap runs.
            g = GameHost.Build(Game.ServerUrl, SystemInfo.deviceUniqueIdentifier, 1280, 720);
            Assert.Equal(20, Gm.OnlineMap.money);
            Assert.Empty(Gm.MapUnits);
            g.Execute("set GameManager gameModel Upload");
            g.Execute("GameManager StartPlot");
            g.Execute("GameManager LoadOnlineMap");
            Assert.Equal(UnitType.Warrior, Gm.MapUnits[new Vector2(98, 32)].unitID);

            // After ClearOnlineMap 0, a newly built host sees no map content.
            g.Execute("GameManager ClearOnlineMap 0");
            GameHost.Build(Game.ServerUrl, SystemInfo.deviceUniqueIdentifier, 1280, 720);
            Assert.Null(Gm.OnlineMap.content);
        }

        [Fact]
        public void MapJsonSavedAndLoadedUnderDataPath()
        {
            GameHost g = Plot();
            string file = Application.dataPath + "/Resources/Level JSON/Level9001.json";
            g.Execute("set GameManager Level 9001");
            g.Execute("set GameManager MoneyLimit 120");
            g.Execute("set GameManager OneStarCondintion 11");
            Put(19, 32, UnitType.Horseman);
            Put(98, 32, UnitType.Warrior);
            try
            {
                g.Execute("GameManager SaveMapJson");
                Assert.True(File.Exists(file));
                g.Execute("set GameManager MoneyLimit 0");
                g.Execute("GameManager LoadMapJson");
                Assert.Equal(120, Gm.MoneyLimit);
                Assert.Equal(11, Gm.OneStarCondintion);
                Assert.Equal(UnitType.Horseman, Gm.MapUnits[new Vector2(19, 32)].unitID);
                Assert.Equal(1, Gm.MapUnits[new Vector2(98, 32)].team);
            }
            finally
            {
                // The file is deleted even when an assert fails, so Level9001.json never outlives
                // the test.
                File.Delete(file);
            }
            // Loading a level that has no file must leave MapID at 0.
            g.Execute("set GameManager Level 9002");
            g.Execute("GameManager LoadMapJson");
            Assert.Equal(0, Gm.MapID);
        }
    }
}
