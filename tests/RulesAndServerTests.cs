/*
 * Checks the game's rule arithmetic and its server round trips: rank and star from cups,
 * experience and stat growth when items are fed, a paid store purchase, and an online fight
 * between two accounts. Rank checks set cups on GameManager and rerun OnUserInit. Feed checks call
 * preExpUp, which only previews, and then EquipLvUp to apply the result. The fight test has
 * UploadDefence put a fresh account's map on the server and FightTheNewestMap fetch it with a
 * second account, then checks both sides of a lost fight.
 */
using System;
using Host;
using Xunit;

namespace Tests
{
    public class RulesAndServerTests
    {
        /// <summary>
        /// One-entry map layout; FightTheNewestMap compares the fetched content with this exact
        /// text.
        /// </summary>
        const string Map = "{\"mapID\":1,\"map\":[{\"x\":70,\"y\":10,\"id\":2,\"level\":0}]}";

        /// <summary>
        /// Sets cups and reruns the sign-in handling, which recomputes the rank name, star,
        /// battlefield MapID and sky.
        /// </summary>
        static void SignedInRank(int cups, RankName name, int star)
        {
            GameManager gm = GameManager.Instance;
            gm.PlayerCups = cups;
            gm.OnUserInit(true);
            Assert.Equal((name, star), (gm.PlayerRankName, gm.PlayerRankStar));
            // the battlefield scene and its sky follow the rank
            Assert.Equal((int)name + 1, gm.MapID);
            Assert.Same(gm.skyboxList[(int)name], UnityEngine.RenderSettings.skybox);
        }

        [Fact]
        public void RankNameChangesAtEachCupThresholdAndItsStarRoundsUpAndStopsAtFive()
        {
            Game.Start();
            // Each rank ends at its threshold with star 5, and the next cup starts the next rank
            // at star 1. Stars round up within a rank, so 31 cups is already Bronze star 2, and
            // 5000 cups stays at Challenger star 5.
            SignedInRank(150, RankName.Bronze, 5);
            SignedInRank(151, RankName.Silver, 1);
            SignedInRank(480, RankName.Silver, 5);
            SignedInRank(481, RankName.Gold, 1);
            SignedInRank(1000, RankName.Gold, 5);
            SignedInRank(1001, RankName.Platnum, 1);
            SignedInRank(1801, RankName.Diamond, 1);
            SignedInRank(2500, RankName.Diamond, 5);
            SignedInRank(2501, RankName.Challenger, 1);
            SignedInRank(0, RankName.Bronze, 1);
            SignedInRank(31, RankName.Bronze, 2);
            SignedInRank(300, RankName.Silver, 3);
            SignedInRank(5000, RankName.Challenger, 5);
            // Cups below the range of the given rank give star 1.
            Assert.Equal(1, GameManager.Instance.calculatePlayerRankStar(RankName.Silver, 150));
        }

        [Fact]
        public void FedExperienceDependsOnTheStarGap()
        {
            // Food items of star level 1 to 7, each with Exp 20, are fed to a star 4 item. Equal
            // stars pass the 20 on unchanged, lower stars pass less and higher stars more, up to
            // 40 at star 7; level and Health stay the same at this amount.
            Equipment item = new Equipment { StarLv = 4, Lv = 5, Exp = 100, Health = 1 };
            int[] gained = new int[7];
            for (int star = 1; star <= 7; star++)
            {
                int exp, lv;
                float health, attack, defense;
                item.preExpUp(new Equipment { StarLv = star, Exp = 20 }, out exp, out lv, out health, out attack, out defense);
                gained[star - 1] = exp - 100;
                Assert.Equal((5, 1f), (lv, health));
            }
            Assert.Equal(new[] { 10, 13, 16, 20, 24, 28, 40 }, gained);
        }

        [Fact]
        public void LevelUpScalesStatsAndEquipLvUpWritesThePreview()
        {
            Equipment item = new Equipment { StarLv = 1, Lv = 1, Exp = 10, Health = 10, Attack = 2, Defense = 30 };
            int exp, lv;
            float health, attack, defense;
            // Adding 30 to Exp 10 reaches 40 and level 3, and each stat grows by a factor of 1.2:
            // Health 10 to 12, Attack 2 to 2.4, Defense 30 to 36.
            item.preExpUp(new Equipment { StarLv = 1, Exp = 30 }, out exp, out lv, out health, out attack, out defense);
            Assert.Equal((40, 3), (exp, lv));
            Assert.Equal(12f, health, 3);
            Assert.Equal(2.4f, attack, 3);
            Assert.Equal(36f, defense, 3);
            // preExpUp leaves the item untouched; EquipLvUp then applies exactly the previewed
            // result.
            Assert.Equal((10, 1, 10f), (item.Exp, item.Lv, item.Health));

            item.EquipLvUp(exp);
            Assert.Equal((exp, lv, health, attack, defense), (item.Exp, item.Lv, item.Health, item.Attack, item.Defense));

            // level 19 is the last: the tables end there
            Equipment top = new Equipment { StarLv = 1, Lv = 19, Exp = 101000, Health = 3 };
            // At level 19, further Exp still adds up, but the level and stats stay.
            top.preExpUp(new Equipment { StarLv = 1, Exp = 1000 }, out exp, out lv, out health, out attack, out defense);
            Assert.Equal((19, 3f), (lv, health));
            top.EquipLvUp(exp);
            Assert.Equal((102000, 19), (top.Exp, top.Lv));
        }

        [Fact]
        public void PaidStorePurchaseGoesToTheServerWhichAnswersUnpaid()
        {
            GameHost game = Game.Start();
            // BillingStore.Pays is static, so it is reset in finally to keep other tests
            // unaffected.
            UnityEngine.Purchasing.BillingStore.Pays = true;
            try
            {
                game.Execute("IAPManager Purchase 100diamonds");
                // The purchase leaves no message, and restoring gives message13. The diamonds stay
                // at 150 because the server answers that nothing was paid.
                Assert.Equal(string.Empty, GameManager.Instance.gameMessageContent);
                game.Execute("IAPManager RestoreTranactions");
                Assert.Equal("message13", GameManager.Instance.gameMessageContent);
            }
            finally
            {
                UnityEngine.Purchasing.BillingStore.Pays = false;
            }
            Assert.Equal(150, GameManager.Instance.PlayerDiamonds);
        }

        static string UploadDefence()
        {
            // A new device name on each call gives a new account, whose map becomes the latest
            // upload.
            string device = "t-net-defender-" + Guid.NewGuid().ToString("N");
            GameHost defender = GameHost.Build(Game.ServerUrl, device, 1280, 720);
            // Uploads with money 300 and soldier count 1, the values FightTheNewestMap expects.
            NetworkManager.Instance.UploadMap(Map, 300, 1);
            defender.Execute("wait");
            return device;
        }

        static GameHost FightTheNewestMap()
        {
            GameHost attacker = Game.Start();
            NetworkManager.Instance.Fight();
            attacker.Execute("wait");
            OnlineFightMap fight = GameManager.Instance.fightMap;
            Assert.Equal((Map, 300, 1, "Player", 0), (fight.content, fight.money, fight.soldierCount, fight.OtherName, fight.OtherCups));
            return attacker;
        }

        [Fact]
        public void FightLostGivesTheDefenderCupsAndKeepsItsMap()
        {
            string defender = UploadDefence();
            GameHost attacker = FightTheNewestMap();
            NetworkManager.Instance.OnlineLose(30);
            attacker.Execute("wait");
            GameManager gm = GameManager.Instance;
            // Losing with 30 leaves the attacker at 0 cups, with prize 10 and one attack loss
            // recorded.
            Assert.Equal((0, 10, 1), (gm.PlayerCups, gm.PlayerPrize, gm.PlayerAttackLose));

            // Signing the defender in again shows the 23 cups it gained, announced as "+23", and
            // its map kept.
            GameHost seen = GameHost.Build(Game.ServerUrl, defender, 1280, 720);
            Assert.Equal(23, GameManager.Instance.PlayerCups);
            Assert.Contains("+23", seen.Execute("show MessageView"));
            Assert.Equal(Map, GameManager.Instance.OnlineMap.content);
        }
    }
}
