// Stand-in for the game's server, which is not here: a plain in-memory HTTP server on 127.0.0.1 so the
// client runs. It answers every path NetworkManager posts to (form fields, urlencoded) with the JSON fields
// NetworkManager reads, computed from the request and one record per deviceid. Nothing is kept on disk.
// status: 0 done, 1 unknown session or device, 2 nothing to act on (no such item, box or opponent, box
// still locked), 3 too little gold or diamonds / unpaid, 4 another box is already unlocking.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    public static class Program
    {
        /// <summary>Port from the first argument (default 8080); prints the address and runs until killed.</summary>
        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8080);
            server.Start();
            Console.WriteLine(server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    class Item
    {
        public int Id, Type, Rarity, StarLv, Lv = 1, AttributeID, Exp;
        public float Health, Attack, Defense, Crit, MoveSpeed, Dodge;
    }

    class Box
    {
        public int Id, Type;
        public DateTime? Start;   // unlocking began (UTC); null while locked
        public DateTime Due { get { return Start.Value.AddMinutes(30 * (Type + 1)); } }   // the client's CountDown
    }

    class Player
    {
        public string Session, Name = "Player", Map;
        public int Gold = 500, Diamond = 150, Cups, DefenseWin, DefenseLose, DefenseCups, AttackWin, AttackLose, BoxWin;
        public int MapMoney, SoldierCount, Likes, MapStamp;   // MapStamp: order of the last map upload
        public bool Fresh = true;
        public DateTime NextGift = DateTime.UtcNow;
        public List<Item> Items = new List<Item>();
        public List<Box> Boxes = new List<Box>();
        public Dictionary<int, int[]> Soldiers = new Dictionary<int, int[]>();   // unit id -> worn item ids by slot
        public Player Opponent;   // the defender of the last map/fight, until its result comes
    }

    public class Server
    {
        public string Url;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
        readonly Random rnd = new Random();
        int nextId, mapStamps;
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // The client's equipment tables (EquipmentValue), as far as the server makes and levels items.
        static readonly int[][][] AttrIds = {
            new[] { new[] { 600000, 20000, 2000 }, new[] { 620000, 602000, 600002, 22000, 20002, 2002 }, new[] { 621000, 620001, 612000, 602001, 610002, 601002, 322000, 22001, 320002, 21002, 302002, 12002 }, new[] { 622000, 620002, 602002, 22002 } },
            new[] { new[] { 400000, 4000 }, new[] { 404000, 400004, 4004 }, new[] { 404002, 402004, 204004 }, new[] { 404004 } },
            new[] { new[] { 200000, 40000 }, new[] { 240000, 200400, 200002, 40400, 40002 }, new[] { 240200, 220400, 220002, 140400, 140002, 100402, 240001, 200401, 200202, 40401, 40202, 20402 }, new[] { 240400, 240002, 200402, 40402 } },
            new[] { new[] { 200000, 2000 }, new[] { 202000, 200040, 200004, 2040, 2004 }, new[] { 202020, 201040, 201004, 102040, 102004, 100044, 202002, 200042, 200024, 2042, 2024, 1044 }, new[] { 202040, 202004, 200044, 2044 } } };
        static readonly float[] StarA = { 1f, 1.2f, 1.4f };
        static readonly float[] StarExp = { 1f, 1.2f, 1.4f };
        static readonly float[] LvA = { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2f, 2.1f, 2.2f, 2.3f, 2.4f, 2.5f, 2.6f, 2.7f, 2.8f, 3f };
        static readonly int[] LvExp = { 10, 18, 28, 46, 74, 120, 194, 314, 508, 822, 1330, 2152, 3482, 5634, 9116, 14750, 23866, 38616, 62482, 101098 };

        public Server(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    Dictionary<string, object> answer = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(body));
                    byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "not found" : JsonSerializer.Serialize(answer, JsonOptions));
                    ctx.Response.StatusCode = answer == null ? 404 : 200;
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception ex) { Console.WriteLine(ex.Message); }   // a dropped client: serve the next
            }
        }

        static Dictionary<string, object> St(int status)
        {
            return new Dictionary<string, object> { { "status", status } };
        }

        static int Int(string s)
        {
            int v;
            return int.TryParse(s, out v) ? v : 0;
        }

        Dictionary<string, object> Answer(string path, NameValueCollection f)
        {
            string[] parts = path.Split('/');
            if (parts.Length < 2) return null;
            string call = parts[0] + "/" + parts[1];
            int n = parts.Length > 2 ? Int(parts[2]) : -1;
            DateTime now = DateTime.UtcNow;
            if (call == "user/init") return Init(f["deviceid"], now);

            Player p;
            if (f["session"] == null || !sessions.TryGetValue(f["session"], out p)) return St(1);
            Dictionary<string, object> a = St(0);
            Item item;
            Box box;
            switch (call)
            {
                case "map/update":
                case "map/eval":
                    int money = Int(f["money"]), count = Int(f["soldiercount"]);
                    if (call == "map/update")
                    {
                        p.Map = f["map"];
                        p.MapStamp = ++mapStamps;
                        p.MapMoney = money;
                        p.SoldierCount = count;
                    }
                    a["moneylimit"] = money;
                    a["soldierlimit"] = count;
                    a["time"] = BattleTime(money, count);
                    return a;
                case "map/clear":
                    p.Map = null;
                    p.MapMoney = p.SoldierCount = 0;
                    return a;
                case "map/fight":
                    // The nearest cups; among equals the freshest map, so the pick is deterministic.
                    Player o = players.Values.Where(x => x != p && x.Map != null)
                        .OrderBy(x => Math.Abs(x.Cups - p.Cups)).ThenByDescending(x => x.MapStamp).FirstOrDefault();
                    if (o == null) return St(2);
                    p.Opponent = o;
                    a["name"] = o.Name;
                    a["cups"] = o.Cups;
                    a["money"] = o.MapMoney;
                    a["map"] = o.Map;
                    a["soldiercount"] = o.SoldierCount;
                    a["time"] = BattleTime(o.MapMoney, o.SoldierCount);
                    HashSet<int> worn = new HashSet<int>(o.Soldiers.Values.SelectMany(s => s));
                    a["equips"] = o.Items.Where(i => worn.Contains(i.Id)).ToDictionary(i => i.Id.ToString(), i => (object)Json(i));
                    a["soldiers"] = SoldiersJson(o);
                    return a;
                case "map/win":
                case "map/lose":
                    Player d = p.Opponent;
                    if (d == null) return St(2);
                    p.Opponent = null;
                    int remain = Math.Clamp(Int(f["remain"]), 0, 100);
                    int delta = 20 + remain / 10, prize;
                    if (call == "map/win")
                    {
                        int lost = Math.Min(delta, d.Cups);
                        p.Cups += delta;
                        p.AttackWin++;
                        p.BoxWin = (p.BoxWin + 1) % 3;
                        d.Cups -= lost;
                        d.DefenseLose++;
                        d.DefenseCups -= lost;
                        prize = 50 + remain * 2;
                        if (p.Boxes.Count < 3)
                        {
                            box = new Box { Id = ++nextId, Type = rnd.Next(3) };
                            p.Boxes.Add(box);
                            a["box"] = Json(box, now);
                        }
                    }
                    else
                    {
                        p.Cups -= Math.Min(delta, p.Cups);
                        p.AttackLose++;
                        d.Cups += delta;
                        d.DefenseWin++;
                        d.DefenseCups += delta;
                        prize = 10;
                    }
                    p.Gold += prize;
                    a["prize"] = prize;
                    a["cups"] = p.Cups;
                    a["boxwin"] = p.BoxWin;
                    a["attackwin"] = p.AttackWin;
                    a["attacklose"] = p.AttackLose;
                    return a;
                case "user/score":
                    p.Gold += Math.Max(0, Int(f["gold"]));
                    a["gold"] = p.Gold;
                    return a;
                case "appstore/buy":
                    return St(3);   // billing: never paid here
                case "store/buygold":
                    int[] gemPrice = { 80, 1200, 4500, 10000 }, gold = { 1000, 15000, 60000, 140000 };
                    if (n < 0 || n >= gemPrice.Length) return St(2);
                    if (p.Diamond < gemPrice[n]) return St(3);
                    p.Diamond -= gemPrice[n];
                    p.Gold += gold[n];
                    a["diamond"] = p.Diamond;
                    a["gold"] = p.Gold;
                    return a;
                case "store/buybox":
                    int[] boxPrice = { 100, 200, 350 };
                    if (n < 0 || n >= boxPrice.Length) return St(2);
                    if (p.Diamond < boxPrice[n]) return St(3);
                    p.Diamond -= boxPrice[n];
                    a["diamond"] = p.Diamond;
                    a["equips"] = NewItems(p, 2 * (n + 1), n);
                    return a;
                case "store/openbox":
                    box = p.Boxes.Find(b => b.Id == n);
                    if (box == null) return St(2);
                    // Seconds still to wait; the gem price is 4 per started quarter hour, as the client counts it.
                    int left = box.Start == null ? 1800 * (box.Type + 1) : (int)Math.Ceiling((box.Due - now).TotalSeconds);
                    if (left > 0)
                    {
                        int pay = Int(f["diamond"]);
                        if (pay <= 0) return St(2);
                        if (pay < (left + 899) / 900 * 4 || p.Diamond < pay) return St(3);
                        p.Diamond -= pay;
                    }
                    p.Boxes.Remove(box);
                    a["diamond"] = p.Diamond;
                    a["equips"] = NewItems(p, box.Type + 1, box.Type);
                    return a;
                case "store/boxstart":
                    box = p.Boxes.Find(b => b.Id == n);
                    if (box == null) return St(2);
                    if (p.Boxes.Any(b => b != box && b.Start != null)) return St(4);
                    if (box.Start == null) box.Start = now;
                    return a;
                case "store/boxvideo":
                    box = p.Boxes.Find(b => b.Id == n);
                    if (box == null || box.Start == null) return St(2);
                    box.Start = box.Start.Value.AddMinutes(-30);
                    return a;
                case "user/eqsoldier":
                    int[] slots = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        int id = Int(f["eq" + i]);
                        slots[i] = p.Items.Any(x => x.Id == id) ? id : 0;
                    }
                    foreach (int[] other in p.Soldiers.Values)   // an item is worn by one soldier only
                        for (int i = 0; i < 4; i++)
                            if (slots.Contains(other[i])) other[i] = 0;
                    p.Soldiers[Int(f["id"])] = slots;
                    return a;
                case "user/name":
                    if (string.IsNullOrWhiteSpace(f["name"])) return St(2);
                    p.Name = f["name"];
                    a["name"] = p.Name;
                    return a;
                case "user/toplist":
                    a["toplist"] = players.Values.Where(x => Rank(x.Cups) == n).OrderByDescending(x => x.Cups).Take(100)
                        .Select(x => (object)new Dictionary<string, object> { { "name", x.Name }, { "cups", x.Cups } }).ToList();
                    return a;
                case "user/giftbox":
                    int giftGold = 0, giftGems = 0;
                    if (now >= p.NextGift)   // one small gift an hour, growing with the rank
                    {
                        giftGold = 100 * Rank(p.Cups);
                        giftGems = 5;
                        p.Gold += giftGold;
                        p.Diamond += giftGems;
                        p.NextGift = now.AddHours(1);
                    }
                    a["giftbox_due"] = (int)new DateTimeOffset(p.NextGift).ToUnixTimeSeconds();
                    a["giftbox_time"] = (int)Math.Ceiling((p.NextGift - now).TotalSeconds);
                    a["nogift"] = giftGold > 0 ? 0 : 1;
                    a["gold"] = p.Gold;
                    a["diamond"] = p.Diamond;
                    a["prize_gold"] = giftGold;
                    a["prize_diamond"] = giftGems;
                    return a;
                case "equip/sell":
                    item = p.Items.Find(x => x.Id == n);
                    if (item == null) return St(2);
                    RemoveItem(p, item);
                    a["price"] = item.Exp * 3;
                    p.Gold += item.Exp * 3;
                    a["gold"] = p.Gold;
                    return a;
                case "equip/levelup":
                    item = p.Items.Find(x => x.Id == Int(f["eq0"]));
                    Item food = p.Items.Find(x => x.Id == Int(f["eq1"]));
                    if (item == null || food == null || item == food) return St(2);
                    int price = food.Exp * 5;
                    if (p.Gold < price) return St(3);
                    p.Gold -= price;
                    RemoveItem(p, food);
                    // As the client's Equipment.EquipLvUp: the new total Exp, one level per threshold passed.
                    item.Exp = Int(f["exp"]);
                    while (item.Lv < LvExp.Length - 1 && item.Exp > (int)Math.Round(StarExp[item.StarLv - 1] * LvExp[item.Lv]))
                    {
                        float k = LvA[item.Lv] / LvA[item.Lv - 1];
                        item.Lv++;
                        item.Health *= k;
                        item.Attack *= k;
                        item.Defense *= k;
                    }
                    a["price"] = price;
                    a["gold"] = p.Gold;
                    return a;
                case "map/like":
                    p.Likes++;
                    return a;
            }
            return null;
        }

        Dictionary<string, object> Init(string device, DateTime now)
        {
            if (string.IsNullOrEmpty(device)) return St(1);
            Player p;
            if (!players.TryGetValue(device, out p))
            {
                p = new Player();
                players[device] = p;
                // The new player's first box: its 30 minutes are already over, so it opens at once.
                p.Boxes.Add(new Box { Id = ++nextId, Type = 0, Start = now.AddMinutes(-30) });
            }
            if (p.Session != null) sessions.Remove(p.Session);
            p.Session = Guid.NewGuid().ToString("N");
            sessions[p.Session] = p;

            Dictionary<string, object> a = St(0);
            a["session"] = p.Session;
            a["name"] = p.Name;
            a["server_url"] = Url;
            a["gold"] = p.Gold;
            a["diamond"] = p.Diamond;
            a["cups"] = p.Cups;
            a["defensewin"] = p.DefenseWin;
            a["defenselose"] = p.DefenseLose;
            a["defensecups"] = p.DefenseCups;
            a["attackwin"] = p.AttackWin;
            a["attacklose"] = p.AttackLose;
            a["boxwin"] = p.BoxWin;
            a["adfree"] = 0;
            a["newbox"] = p.Fresh ? 1 : 0;
            a["equips"] = p.Items.ToDictionary(i => i.Id.ToString(), i => (object)Json(i));
            a["boxes"] = p.Boxes.ToDictionary(b => b.Id.ToString(), b => (object)Json(b, now));
            a["soldiers"] = SoldiersJson(p);
            if (p.Map != null)
            {
                a["mapcontent"] = p.Map;
                a["mapmoney"] = p.MapMoney;
                a["soldiercount"] = p.SoldierCount;
            }
            // Defence figures are reported once, then start again from nothing.
            p.Fresh = false;
            p.DefenseWin = p.DefenseLose = p.DefenseCups = 0;
            return a;
        }

        /// <summary>Rank index of the client's cup thresholds: 1 Bronze .. 6 Challenger.</summary>
        static int Rank(int cups)
        {
            int[] floors = { 151, 481, 1001, 1801, 2501 };
            return 1 + floors.Count(x => cups >= x);
        }

        static int BattleTime(int money, int soldiers)
        {
            return 60 + 2 * soldiers + money / 100;
        }

        static void RemoveItem(Player p, Item item)
        {
            p.Items.Remove(item);
            foreach (int[] slots in p.Soldiers.Values)
                for (int i = 0; i < 4; i++)
                    if (slots[i] == item.Id) slots[i] = 0;
        }

        /// <summary>New random items for the player, made in the spirit of the client's Equipment.Creat (player level 1).</summary>
        List<object> NewItems(Player p, int count, int minRarity)
        {
            List<object> list = new List<object>();
            for (int c = 0; c < count; c++)
            {
                double r = rnd.NextDouble();
                Item e = new Item { Id = ++nextId, Type = rnd.Next(4), StarLv = r < 0.07 ? 3 : r < 0.23 ? 2 : 1 };
                r = rnd.NextDouble();
                e.Rarity = Math.Max(minRarity, r < 0.03 ? 3 : r < 0.08 ? 2 : r < 0.28 ? 1 : 0);
                int[] ids = AttrIds[e.Type][e.Rarity];
                e.AttributeID = ids[rnd.Next(ids.Length)];
                // Six digits, highest first: health, attack, defense, crit, move speed, dodge.
                int[] dg = new int[6];
                for (int i = 5, v = e.AttributeID; i >= 0; i--, v /= 10) dg[i] = v % 10;
                float s = StarA[e.StarLv - 1];
                e.Health = dg[0] * 0.25f * (s * 0.1f);
                e.Attack = dg[1] * 0.25f * (s * 0.1f);
                e.Defense = dg[2] * 0.25f * (s * 3);
                e.Crit = dg[3] * 0.25f * (s * 0.01f);
                e.MoveSpeed = dg[4] * 0.25f * (s * 0.025f);
                e.Dodge = dg[5] * 0.25f * (s * 0.01f);
                e.Exp = (int)Math.Round(StarExp[e.StarLv - 1] * 10);
                p.Items.Add(e);
                list.Add(Json(e));
            }
            return list;
        }

        static Dictionary<string, object> Json(Item e)
        {
            return new Dictionary<string, object> {
                { "id", e.Id }, { "type", e.Type }, { "Rarity", e.Rarity }, { "StarLv", e.StarLv }, { "Lv", e.Lv },
                { "Health", e.Health }, { "Attack", e.Attack }, { "Defense", e.Defense }, { "Crit", e.Crit },
                { "MoveSpeed", e.MoveSpeed }, { "Dodge", e.Dodge }, { "AttributeID", e.AttributeID }, { "Exp", e.Exp } };
        }

        static Dictionary<string, object> Json(Box b, DateTime now)
        {
            return new Dictionary<string, object> {
                { "id", b.Id }, { "type", b.Type }, { "time", b.Start == null ? -1 : (int)(now - b.Start.Value).TotalSeconds } };
        }

        static Dictionary<string, object> SoldiersJson(Player p)
        {
            return p.Soldiers.ToDictionary(s => s.Key.ToString(), s => (object)new Dictionary<string, object> {
                { "equip0", s.Value[0] }, { "equip1", s.Value[1] }, { "equip2", s.Value[2] }, { "equip3", s.Value[3] } });
        }
    }
}
