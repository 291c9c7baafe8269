/*
 * Drives the game's menus end to end through a GameHost, whose Execute takes text lines such as
 * "show", "set", "wait", "dragdrop" and an object path followed by a method name and arguments.
 * Most tests start a fresh player with Game.Start. They then read results both from the command
 * replies and from the singletons GameManager, PlayerInfo and LocalizationManager. The helpers
 * Shown, Text, Rows and SaidAndClosed turn scene state into values the asserts compare.
 * ShowAllNewItems and BarracksWithThreeItems bring a player to a state that several tests share.
 */
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// A path counts as shown unless the reply to "show" starts with "no active"; the rest of
        /// the reply is ignored.
        /// </summary>
        static bool Shown(GameHost g, string path)
        {
            return !g.Execute("show " + path).StartsWith("no active");
        }

        /// <summary>
        /// Reads the Text component of the object found by path, so the object must exist and carry
        /// a Text or the call throws.
        /// </summary>
        static string Text(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// Uses the shared LocalizationManager, so the expected text follows whatever language that
        /// instance loaded.
        /// </summary>
        static string Message(string key)
        {
            return LocalizationManager.GetInstance.GetValue(key);
        }

        /// <summary>Closes the message view, asserting it showed the text of <paramref name="key"/>.</summary>
        static void SaidAndClosed(GameHost g, string key)
        {
            Assert.Equal(Message(key), Text("MessageView"));
            g.Execute("MessageView OnYesButton");
        }

        /// <summary>
        /// Returns only the direct children of the named object, because GetComponentsInChildren
        /// also yields the object itself and deeper descendants, which the parent check drops. The
        /// children keep sibling order, which ViewsSwitchBehindTheFade relies on to tell which
        /// overlay is on top.
        /// </summary>
        static Transform[] Rows(string content)
        {
            Transform c = GameObject.Find(content).transform;
            return c.GetComponentsInChildren<Transform>().Where(t => t.parent == c).ToArray();
        }

        /// <summary>Shows the new items one by one as the chest view's "next" button does, then hides it.</summary>
        static void ShowAllNewItems(GameHost g)
        {
            // The loop ends only if each reactivation of the view consumes one entry of
            // boxGetEquipmentList; the last deactivation hides the view after the final item.
            while (PlayerInfo.Instance.boxGetEquipmentList.Count > 0)
            {
                // Turning the view off first makes the next line a real off-to-on change, so each
                // pass is a fresh activation.
                g.Execute("OpenBoxView SetActive false");
                g.Execute("Canvas/OpenBoxView SetActive true");
            }
            g.Execute("OpenBoxView SetActive false");
        }

        [Fact]
        public void SignInFillsThePlayerAndSignsInAgainAsTheSameOne()
        {
            // The sign-in is expected to give a fresh player: 500 gold, 150 diamonds, 0 cups,
            // Bronze star 1, and one chest already unlocked with no time left.
            Game.Start();
            GameManager gm = GameManager.Instance;
            Assert.Equal(new[] { 500, 150, 0 }, new[] { gm.PlayerGolds, gm.PlayerDiamonds, gm.PlayerCups });
            Assert.Equal(RankName.Bronze, gm.PlayerRankName);
            Assert.Equal(1, gm.PlayerRankStar);
            Assert.True(gm.isNewPlayer);
            BoxInfo box = Assert.Single(PlayerInfo.Instance.getBoxList);
            Assert.True(box.isUnlock);
            Assert.Equal(0, box.CountDown);
            // Every UnitType value but one gets an entry in UnitInfoMap.
            Assert.Equal(System.Enum.GetValues(typeof(UnitType)).Length - 1, gm.UnitInfoMap.Count);
            Assert.Equal(1, gm.MapID);
            Assert.NotNull(GameObject.Find("scene01(Clone)"));

            // Building a host with the same device identifier signs that account in again, so the
            // player is no longer new and the stored chest reports a CountDown of 30.
            GameHost g = GameHost.Build(Game.ServerUrl, SystemInfo.deviceUniqueIdentifier, 1280, 720);
            Assert.False(GameManager.Instance.isNewPlayer);
            box = Assert.Single(PlayerInfo.Instance.getBoxList);
            Assert.Equal(30, box.CountDown);
            Assert.True(box.isUnlock);

            // a second PlayerInfo, as a scene loaded again would bring, goes; the first stays
            PlayerInfo first = PlayerInfo.Instance;
            GameObject again = new GameObject("PlayerInfo");
            again.AddComponent<PlayerInfo>();
            // One wait gives the duplicate PlayerInfo the chance to be removed before the checks.
            g.Execute("wait");
            // Unity's overloaded == is true for a destroyed object while the C# reference is still
            // set, which is why this is not Assert.Null.
            Assert.True(again == null);
            Assert.Same(first, PlayerInfo.Instance);
        }

        [Fact]
        public void MainMenuShowsThePlayerAndPromptsTheNewOne()
        {
            GameHost g = Game.Start();
            // The show reply lists the view's texts as name "value" pairs, which the Contains
            // checks match.
            string menu = g.Execute("show MainView");
            Assert.Contains("Gold \"500\"", menu);
            Assert.Contains("Diamond \"150\"", menu);
            Assert.Contains("Cups \"0\"", menu);
            Assert.True(Shown(g, "MainView/Rank/Bronze"));
            Assert.False(Shown(g, "MainView/Rank/Silver"));
            Assert.True(Shown(g, "MainView/Star/1"));
            Assert.True(Shown(g, "MainView/Flag/0"));
            Assert.True(Shown(g, "MainView/SetName"));
            // The name field starts with the placeholder "Player", which
            // NameIsSavedOnlyWhenRealAndKeptByTheServer shows is refused as a name.
            Assert.Equal("Player", GameObject.Find("MainView/SetName/Base/InputField").GetComponent<InputField>().text);

            // the rate prompt comes by the third showing of the menu at the latest
            for (int i = 0; i < 2; i++)
            {
                // Each trip to the shop and back shows the menu once more; the 0.3 second waits
                // cover the view switch, which ViewsSwitchBehindTheFade times at under 0.2
                // seconds.
                g.Execute("MainView onShopView");
                g.Execute("wait 0.3");
                g.Execute("Canvas onShowView MainView");
                g.Execute("wait 0.3");
            }
            Assert.True(Shown(g, "Canvas/RateUsView"));
        }

        [Fact]
        public void RetiredSessionSaysSoAndSignsInAgain()
        {
            // A program of its own: this process's NetworkManager already holds a session, and a
            // sign-in that fails keeps it. Here the first sign-in fails, so there is none.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(GameHost).Assembly.Location +
                "\" --server http://127.0.0.1:1/ --device menu-retired");
            // Port 1 on the loopback address gives the child process a server it cannot reach, and
            // its own device name keeps its account apart. Both streams are redirected so the
            // commands go in as input and the replies come back whole.
            start.RedirectStandardInput = start.RedirectStandardOutput = true;
            Process host = Process.Start(start);
            // This gives four show Canvas snapshots: at start, after a shop attempt with the
            // unreachable server, after a shop attempt once ServerBaseUrl points at the real
            // server, and after one more shop attempt. Each message is closed before the next
            // step.
            foreach (string line in new[] { "show Canvas", "MessageView OnYesButton", "MainView onShopView", "show Canvas",
                "MessageView OnYesButton", "set NetworkManager ServerBaseUrl " + Game.ServerUrl, "MainView onShopView",
                "wait", "show Canvas", "MessageView OnYesButton", "MainView onShopView", "wait 0.3", "show Canvas" })
                host.StandardInput.WriteLine(line);
            // Closing input marks the end of the commands; ReadToEnd then returns once the child
            // closes its output.
            host.StandardInput.Close();
            // The output is split on the "\n> " prompt, with a newline prepended so the first
            // reply splits the same way. Only replies that echo "show Canvas" are kept, giving the
            // four snapshots in order.
            string[] shown = ("\n" + host.StandardOutput.ReadToEnd()).Split("\n> ").Where(c => c.StartsWith("show Canvas")).ToArray();
            Assert.True(host.WaitForExit(20000));

            string said = "MessageView \"" + Message("message00") + "\"";
            // message00 is expected in each of the first three snapshots. Gold reads 0 until a
            // sign-in succeeds, and the shop stays closed in the second snapshot. By the third,
            // the sign-in against the real server has filled in the 500 gold.
            Assert.Contains(said, shown[0]);
            Assert.Contains("Gold \"0\"", shown[0]);
            Assert.Contains(said, shown[1]);
            Assert.DoesNotContain("ShopView", shown[1]);
            Assert.Contains(said, shown[2]);
            Assert.Contains("Gold \"500\"", shown[2]);
            Assert.Contains("ShopView", shown[3]);
            Assert.DoesNotContain("MessageView", shown[3]);
        }

        [Fact]
        public void NameIsSavedOnlyWhenRealAndKeptByTheServer()
        {
            GameHost g = Game.Start();
            // Both an empty name and the placeholder "Player" are refused, leaving the name panel
            // open.
            foreach (string refused in new[] { "\"\"", "Player" })
            {
                g.Execute("set MainView/SetName/Base/InputField text " + refused);
                g.Execute("MainView onSaveNameButton");
                Assert.True(Shown(g, "MainView/SetName"));
            }
            g.Execute("set MainView/SetName/Base/InputField text \"Ann Lee\"");
            g.Execute("MainView onSaveNameButton");
            // The wait lets the server's answer arrive before the panel is expected closed and the
            // guide panel open.
            g.Execute("wait");
            Assert.False(Shown(g, "MainView/SetName"));
            Assert.True(Shown(g, "MainView/GuidePanel"));

            // Signing the same device in again shows that the name came back from the server, and
            // reopening the panel prefills it.
            GameHost again = GameHost.Build(Game.ServerUrl, SystemInfo.deviceUniqueIdentifier, 1280, 720);
            Assert.Equal("Ann Lee", GameManager.Instance.PlayerName);
            again.Execute("MainView onSetNameButton");
            Assert.Equal("Ann Lee", GameObject.Find("MainView/SetName/Base/InputField").GetComponent<InputField>().text);
        }

        [Fact]
        public void SettingsSwitchMusicAndSound()
        {
            GameHost g = Game.Start();
            AudioSource music = GameObject.Find("AudioManager").GetComponent<AudioSource>();
            g.Execute("MainView onSettngButton true");
            // The switches are stored in PlayerPrefs, which outlive this test, so the finally
            // block turns both back on even when an assert fails.
            try
            {
                g.Execute("MainView onMusicButton false");
                Assert.False(music.isPlaying);
                Assert.True(Shown(g, "MainView/Setting/Music/Off"));
                Assert.False(Shown(g, "MainView/Setting/Sound/Off"));
                // Each switch writes 0 to its own PlayerPrefs key when turned off.
                Assert.Equal(0, PlayerPrefs.GetInt("isMusic"));

                g.Execute("MainView onSoundButton false");
                Assert.True(Shown(g, "MainView/Setting/Sound/Off"));
                Assert.False(GameManager.Instance.SoundOn);
                Assert.False(GameManager.Instance.MusicOn);
                Assert.Equal(0, PlayerPrefs.GetInt("isSound"));
                Assert.False(music.isPlaying);
            }
            finally
            {
                // Sound is turned back on before music; once both are on, music plays again and
                // the Off marker is hidden.
                g.Execute("MainView onSoundButton true");
                g.Execute("MainView onMusicButton true");
            }
            Assert.True(music.isPlaying);
            Assert.False(Shown(g, "MainView/Setting/Music/Off"));
            Assert.True(GameManager.Instance.SoundOn);
        }

        [Fact]
        public void ChestsUnlockOneAtATimeAndOpen()
        {
            // A separate player uploads a map with money 100 and soldier count 2, in the argument
            // order FightTheNewestMap checks. This gives the Fight calls below an opponent's map
            // to load.
            Game.Start().Execute("NetworkManager UploadMap chest-test 100 2");
            GameHost g = Game.Start();
            // Each won fight adds a chest, so two wins leave three: the first, already unlocked,
            // plus two new ones.
            for (int i = 0; i < 2; i++)
            {
                g.Execute("NetworkManager Fight");
                g.Execute("wait");
                g.Execute("NetworkManager OnlineWin 50");
                g.Execute("wait");
            }
            var boxes = PlayerInfo.Instance.getBoxList;
            Assert.Equal(3, boxes.Count);
            Assert.True(Shown(g, "MainView/Boxes/Box2"));
            // The newest chest shows no time yet.
            Assert.Equal("", Text("MainView/Boxes/Box2/Time"));

            // While chest 0 is unlocked and waiting to be opened, asking for another chest gives
            // message10 and no unlock panel, so only one chest is handled at a time.
            g.Execute("MainView onShowBox 1");
            SaidAndClosed(g, "message10");
            Assert.False(Shown(g, "MainView/UnlockBox"));

            g.Execute("MainView onShowBox 0");
            Assert.True(Shown(g, "MainView/OpenBox"));
            // Opening chest 0 removes it from getBoxList, the same list the test holds as boxes,
            // so the former chest 1 becomes boxes[0].
            g.Execute("MainView onOpenBox 0");
            g.Execute("wait");
            Assert.True(Shown(g, "OpenBoxView/Base/ShowBox"));
            Assert.Single(PlayerInfo.Instance.ownedEquipmentList);
            g.Execute("OpenBoxView SetActive false");

            BoxInfo box = boxes[0];
            Assert.False(box.isUnlock);
            g.Execute("MainView onShowBox 0");
            // CountDown is in minutes and shows as hours:minutes:seconds; for example, 90 gives
            // "01:30:00".
            Assert.Equal(string.Format("{0:00}:{1:00}:00", box.CountDown / 60, box.CountDown % 60), Text("MainView/UnlockBox/base/Time"));
            g.Execute("MainView onUnlockButton");
            g.Execute("wait");
            Assert.True(box.isUnlock);
            Assert.NotEqual("", Text("MainView/Boxes/Box0/Time"));
            // The gem price is CountDown rounded up to whole quarter hours, times 4: a CountDown
            // of 30 gives (30 + 14) / 15 = 2, so 8 diamonds.
            Assert.Equal(((box.CountDown + 14) / 15 * 4).ToString(), Text("MainView/WaitOpenBox/base/openByGem/GemPay"));
            g.Execute("MainView onShowBoxClose");
            g.Execute("MainView onShowBox 1");
            // With one chest now unlocking, the other is refused the same way.
            SaidAndClosed(g, "message10");

            int minutes = box.CountDown;
            g.Execute("MainView onShowBox 0");
            // onOpenBox 2 takes 30 minutes off the countdown. The price is then recomputed from
            // the shorter time before onOpenBox 1 pays it.
            g.Execute("MainView onOpenBox 2");
            g.Execute("wait");
            Assert.Equal(minutes - 30, box.CountDown);
            int price = (box.CountDown + 14) / 15 * 4;
            g.Execute("MainView onOpenBox 1");
            g.Execute("wait");
            // Paying diamonds opens the chest at once: one chest remains, and a second owned item
            // arrives.
            Assert.Equal(150 - price, GameManager.Instance.PlayerDiamonds);
            Assert.Single(boxes);
            Assert.True(Shown(g, "OpenBoxView/Base/ShowBox"));
            Assert.Equal(2, PlayerInfo.Instance.ownedEquipmentList.Count);
            g.Execute("OpenBoxView SetActive false");
        }

        [Fact]
        public void ShopSellsChestsAndGoldForDiamondsOnly()
        {
            GameHost g = Game.Start();
            g.Execute("MainView onShopView");
            g.Execute("wait 0.3");
            // Chest 2 costs more than the new player's 150 diamonds, so message09 comes up; chest
            // 0 costs 100, leaving 50.
            g.Execute("ShopView OnBuyBoxButton 2");
            SaidAndClosed(g, "message09");
            g.Execute("ShopView OnBuyBoxButton 0");
            g.Execute("wait");
            Assert.Equal("50", Text("ShopView/Diamond"));
            Assert.True(Shown(g, "OpenBoxView/Base/ShowBox"));
            Assert.Single(PlayerInfo.Instance.boxGetEquipmentList);
            // The bought chest's new items wait in boxGetEquipmentList and are paged through
            // before the owned count is checked.
            ShowAllNewItems(g);
            Assert.Equal(2, PlayerInfo.Instance.ownedEquipmentList.Count);
            // Gold pack 0 is refused at 50 diamonds. The fresh player below shows it costs 80
            // diamonds for 1000 gold: diamonds go from 150 to 70 and gold from 500 to 1500.
            g.Execute("ShopView OnBuyGoldsButton 0");
            SaidAndClosed(g, "message09");

            // Store purchases and restores only show their messages here and change no diamonds.
            g.Execute("ShopView OnBuyDiamondsButton 0");
            SaidAndClosed(g, "message11");
            g.Execute("ShopView OnReStoreButtonClick");
            SaidAndClosed(g, "message12");
            Assert.Equal(50, GameManager.Instance.PlayerDiamonds);

            // RefreshView sets which shop entries are active from the scrollbar position: at 0.8
            // Chest3, Coin4 and the diamond button, at 0 Coin1.
            g.Execute("set ShopView/Scrollbar value 0.8");
            g.Execute("ShopView RefreshView");
            Assert.True(Shown(g, "ShopView/ScrollView/Chest3/ChestButton"));
            Assert.True(Shown(g, "ShopView/ScrollView/Coin4/CoinButton"));
            Assert.True(Shown(g, "ShopView/ScrollView/DiamondButton"));
            g.Execute("set ShopView/Scrollbar value 0");
            g.Execute("ShopView RefreshView");
            Assert.True(Shown(g, "ShopView/ScrollView/Coin1/CoinButton"));

            g = Game.Start();
            g.Execute("MainView onShopView");
            g.Execute("wait 0.3");
            g.Execute("ShopView OnBuyGoldsButton 0");
            g.Execute("wait");
            Assert.Equal("1500", Text("ShopView/Gold"));
            Assert.Equal("70", Text("ShopView/Diamond"));
            // The RefreshView overlay is expected to be gone once the purchase answer has arrived.
            Assert.False(Shown(g, "Canvas/RefreshView"));
        }

        /// <summary>A new player with three items: the first chest's and the two of a bought one, in the barracks.</summary>
        static GameHost BarracksWithThreeItems()
        {
            GameHost g = Game.Start();
            g.Execute("MainView onShowBox 0");
            g.Execute("MainView onOpenBox 0");
            g.Execute("wait");
            g.Execute("MainView onShopView");
            g.Execute("wait 0.3");
            g.Execute("ShopView OnBuyBoxButton 0");
            g.Execute("wait");
            ShowAllNewItems(g);
            g.Execute("Canvas onShowView BarracksView");
            g.Execute("wait 0.3");
            // All three rows must exist before tests pick rows by index.
            Assert.Equal(3, Rows(Equipments).Length);
            return g;
        }

        /// <summary>
        /// Holds one row per listed item, named equipment#index.
        /// </summary>
        const string Equipments = "BarracksView/Equipments/Viewport/Content";

        [Fact]
        public void BarracksShowsSoldiersAndWearsEquipment()
        {
            GameHost g = BarracksWithThreeItems();
            string farmer = Text("BarracksView/SoldierInfo");
            // The first soldier shown has attack 4-6 and 60 HP, the base that the worn-item HP
            // check below scales.
            Assert.Equal("4-6", Text("BarracksView/Stats/Attack"));
            Assert.Equal("60", Text("BarracksView/Stats/HP"));
            g.Execute("BarracksView OnPhyleTypeButton 1");
            Assert.NotEqual(farmer, Text("BarracksView/SoldierInfo"));
            Assert.True(Shown(g, "BarracksView/Soldiers/Berserker"));
            g.Execute("BarracksView OnPhyleTypeButton 3");
            Assert.True(Shown(g, "BarracksView/Soldiers/Berserker"));
            g.Execute("BarracksView OnPhyleTypeButton 0");

            Equipment item = PlayerInfo.Instance.ownedEquipmentList[0];
            int type = (int)item.equipmentType;
            // The type button toggles: the first press keeps only rows of that type, and the
            // second shows all three again.
            g.Execute("BarracksView OnEquipTypeButton " + type);
            Assert.Equal(PlayerInfo.Instance.ownedEquipmentList.Count(e => e.equipmentType == item.equipmentType), Rows(Equipments).Length);
            g.Execute("BarracksView OnEquipTypeButton " + type);
            Assert.Equal(3, Rows(Equipments).Length);

            g.Execute(Equipments + "/equipment#0 onSelect");
            Assert.Equal("Lv.1", Text("BarracksView/EquipmentInfo/Lv"));
            // The sale price in the info panel is three times the item's Exp.
            Assert.Contains((item.Exp * 3).ToString(), Text("BarracksView/EquipmentInfo/Sale/Text"));

            // Slots are indexed by equipmentType, so (type + 1) % 4 is always a wrong slot, and a
            // drop there leaves the item unworn.
            string[] slots = { "Helmet", "Armor", "Glove", "Shoes" };
            g.Execute("dragdrop " + Equipments + "/equipment#0 BarracksView/Wear/" + slots[(type + 1) % 4]);
            Assert.False(item.isWearing);
            g.Execute("dragdrop " + Equipments + "/equipment#0 BarracksView/Wear/" + slots[type]);
            g.Execute("wait");
            Assert.True(item.isWearing);
            // A worn item leaves the list, so two rows remain.
            Assert.Equal(2, Rows(Equipments).Length);
            Assert.NotNull(GameObject.Find("BarracksView/Wear/" + slots[type] + "/Icon").GetComponent<Image>().overrideSprite);
            // HP is the base 60 scaled by 1 + Health and rounded with Convert.ToInt32; for
            // example, Health 0.25 gives 75.
            Assert.Equal(System.Convert.ToInt32(60f * (1 + item.Health)).ToString(), Text("BarracksView/Stats/HP"));
            Assert.Equal(System.Convert.ToInt32(item.Defense).ToString(), Text("BarracksView/Stats/Defense"));

            // UserInit reloads the player from the server, so the wear map shows the change was
            // stored and not only displayed.
            g.Execute("NetworkManager UserInit");
            g.Execute("wait");
            Assert.Equal(item.Id, PlayerInfo.Instance.UnitsWearMaps[UnitType.Farmer][type].Id);

            g.Execute("BarracksView ShowWoreEquipment");
            g.Execute("BarracksView OnTakeOffEquipment " + type);
            Assert.Equal(3, Rows(Equipments).Length);
            // Taking the item off puts its row back and drops defense to 0.
            Assert.Equal("0", Text("BarracksView/Stats/Defense"));
            g.Execute("NetworkManager UserInit");
            g.Execute("wait");
            Assert.DoesNotContain(PlayerInfo.Instance.ownedEquipmentList, e => e.isWearing);
        }

        [Fact]
        public void BarracksSellsAndFeedsEquipment()
        {
            GameHost g = BarracksWithThreeItems();
            var owned = PlayerInfo.Instance.ownedEquipmentList;
            // owned is the live list, so its count falls as items are sold or eaten.
            Equipment sold = owned[2];
            g.Execute(Equipments + "/equipment#2 onSelect");
            g.Execute("BarracksView OnSaleYesButton");
            g.Execute("wait");
            // Selling pays Exp * 3 gold; for example, an item with Exp 20 gives 60.
            Assert.Equal(500 + sold.Exp * 3, GameManager.Instance.PlayerGolds);
            Assert.Equal("+" + sold.Exp * 3, Text("BarracksView/GetCoins"));
            // The reply is expected to start with the OnGetCoin trigger the sale fired on the
            // view.
            Assert.StartsWith("BarracksView trigger=OnGetCoin", g.Execute("show BarracksView"));
            Assert.Equal(2, owned.Count);
            Assert.Equal(2, Rows(Equipments).Length);

            Equipment fed = owned[0], food = owned[1];
            int exp, lv;
            float health, attack, defense;
            // preExpUp only previews the feed; its results are taken before the drop so they can
            // be compared afterwards.
            fed.preExpUp(food, out exp, out lv, out health, out attack, out defense);
            g.Execute(Equipments + "/equipment#0 onSelect");
            // Dropping the selected item onto its own Feed slot eats nothing, and the count stays
            // 2.
            g.Execute("dragdrop " + Equipments + "/equipment#0 BarracksView/EquipmentInfo/Feed");
            Assert.Equal(2, owned.Count);
            g.Execute("dragdrop " + Equipments + "/equipment#1 BarracksView/EquipmentInfo/Feed");
            g.Execute("wait");
            Assert.Equal(fed, Assert.Single(owned));
            Assert.Equal(exp, fed.Exp);
            Assert.Equal("Lv." + lv, Text("BarracksView/EquipmentInfo/Lv"));
            // Feeding costs five gold per Exp of the eaten item, on top of the earlier sale
            // income.
            Assert.Equal(500 + sold.Exp * 3 - food.Exp * 5, GameManager.Instance.PlayerGolds);
            Assert.Single(Rows(Equipments));
        }

        [Fact]
        public void RankListShowsTheChosenRankFromTheServer()
        {
            GameHost g = Game.Start();
            g.Execute("MainView onRankView");
            g.Execute("wait 0.3");
            const string content = "RankView/RankListScroll/Viewport/Content";
            Transform[] rows = Rows(content);
            Assert.NotEmpty(rows);
            // Rows are read from their Cups text. The first list stays within Bronze's 0 to 150
            // cups, sorted highest first and numbered from 1.
            int[] cups = rows.Select(r => int.Parse(r.Find("Cups").GetComponent<Text>().text)).ToArray();
            Assert.All(cups, c => Assert.InRange(c, 0, 150));
            Assert.Equal(cups.OrderByDescending(c => c), cups);
            Assert.Equal("1", rows[0].Find("Num").GetComponent<Text>().text);
            Assert.Equal("UI/Sprites/37_1", rows[0].Find("Rank").GetComponent<Image>().sprite.name);

            // Button 2 loads another list from the server, whose rows fall in the 151 to 480
            // range.
            g.Execute("RankView onRankListButton 2");
            g.Execute("wait");
            Assert.All(Rows(content), r => Assert.InRange(int.Parse(r.Find("Cups").GetComponent<Text>().text), 151, 480));
            Assert.False(Shown(g, "Canvas/RefreshView"));
        }

        [Fact]
        public void MessagesComeInTheSystemLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            string english, chinese;
            try
            {
                // Each LocalizationManager picks its table from CurrentUICulture when built, so
                // the culture is set before each new instance.
                CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
                chinese = new LocalizationManager().GetValue("message09");
                CultureInfo.CurrentUICulture = new CultureInfo("en-US");
                english = new LocalizationManager().GetValue("message09");
            }
            finally
            {
                // CurrentUICulture belongs to the thread, so it is put back even if a construction
                // throws.
                CultureInfo.CurrentUICulture = culture;
            }
            Assert.Equal("钻石或金币不足。", chinese);
            Assert.Equal("Not enough diamonds or gold.", english);

            GameHost g = Game.Start();
            g.Execute("MainView onShopView");
            g.Execute("wait 0.3");
            g.Execute("ShopView OnBuyBoxButton 2");
            Assert.Equal(new LocalizationManager().GetValue("message09"), Text("MessageView"));
            g.Execute("MessageView OnYesButton");
            Assert.False(Shown(g, "Canvas/MessageView"));

            // A text with no entry in the table is shown as it is.
            g.Execute("set GameManager gameMessageContent \"No such key\"");
            g.Execute("Canvas ShowMessageView");
            Assert.Equal("No such key", Text("MessageView"));
        }

        [Fact]
        public void ViewsSwitchBehindTheFade()
        {
            GameHost g = Game.Start();
            Image fade = GameObject.Find("Canvas/OverView").GetComponent<Image>();
            g.Execute("Canvas onShowView ShopView");
            // After 0.08 seconds the fade is partly opaque and on top as the last sibling, while
            // the old view is still active behind it.
            g.Execute("wait 0.08");
            Assert.InRange(fade.color.a, 0.1f, 0.99f);
            Assert.Equal("OverView", Rows("Canvas").Last().name);
            Assert.True(Shown(g, "MainView"));
            // By 0.18 seconds the views have swapped under the fade. By 0.68 seconds the fade is
            // clear and has moved to the first sibling, behind everything.
            g.Execute("wait 0.1");
            Assert.True(Shown(g, "ShopView"));
            Assert.False(Shown(g, "MainView"));
            g.Execute("wait 0.5");
            Assert.True(fade.color.a < 0.01f);
            Assert.Equal("OverView", Rows("Canvas").First().name);

            // ShowViewNow switches at once, without the fade.
            g.Execute("Canvas ShowViewNow BarracksView");
            Assert.True(Shown(g, "BarracksView"));
            Assert.False(Shown(g, "ShopView"));
            // An empty name leaves the current view in place.
            g.Execute("Canvas onShowView \"\"");
            g.Execute("wait 0.3");
            Assert.True(Shown(g, "BarracksView"));
            // RateUsView is hidden by hand. ShowViewNow with a name that matches no view then
            // leaves only OverView active.
            g.Execute("Canvas/RateUsView SetActive false");
            g.Execute("Canvas ShowViewNow Nothing");
            Assert.Single(Rows("Canvas"));

            g.Execute("Canvas ShowRefreshView true");
            g.Execute("Canvas ShowRateView");
            g.Execute("Canvas ShowMessageView");
            // Overlays stack in the order they are shown, each after OverView.
            Assert.Equal(new[] { "OverView", "RefreshView", "RateUsView", "MessageView" }, Rows("Canvas").Select(t => t.name));
            g.Execute("Canvas ShowRefreshView false");
            Assert.False(Shown(g, "Canvas/RefreshView"));
        }
    }
}
