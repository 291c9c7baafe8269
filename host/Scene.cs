// The scene, built in code: the objects the game's Unity scene and prefabs would hold, with each
// script's serialized fields wired. Art is a blank placeholder (Resources hands out blank sprites
// and materials named after their path).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the game's objects in place of the scene and registers the prefab placeholders.
    /// Every root is built inactive, so no Awake runs before its fields are wired; Build then
    /// activates the roots in the order the scripts need one another.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Each name is paired with the slot index i in BarracksView, and that index is cast to
        /// EquipmentType for the slot's DropMe, so the order of these four names must follow
        /// EquipmentType's numbering from 0 to 3.
        /// </summary>
        static readonly string[] WearSlots = { "Helmet", "Armor", "Glove", "Shoes" };
        /// <summary>
        /// Each name becomes the last part of a registered path "Prefabs/ammunition/&lt;name&gt;",
        /// backed by its own inactive root that carries a FireBall component.
        /// </summary>
        static readonly string[] Ammunition = { "Stone", "MatrixPars", "BallistaArrow", "Bullet", "CrossBowArrow", "Fireball" };

        /// <summary>The unit class of each unit prefab (the default is the plain GameUnit).</summary>
        static readonly Dictionary<UnitType, Type> UnitClasses = new Dictionary<UnitType, Type> {
            { UnitType.Archer, typeof(CrossbowUnit) }, { UnitType.Horseman, typeof(RaiderUnit) },
            { UnitType.Musketeer, typeof(BallistaUnit) }, { UnitType.ShadowMage, typeof(PriestUnit) },
            { UnitType.Zombie, typeof(RecBloodUnit) }, { UnitType.Warlock, typeof(NinjaUnit) },
            { UnitType.Cannon, typeof(CannonUnit) }, { UnitType.Wizard, typeof(SorceressUnit) },
            { UnitType.Prophet, typeof(ShamanUnit) }, { UnitType.Demon, typeof(WitchUnit) },
            { UnitType.Berserker, typeof(AttSpeedUpUnit) }, { UnitType.Knight, typeof(DryadUnit) },
            { UnitType.Seer, typeof(CatapultUnit) }, { UnitType.BeastKing, typeof(PriestessUnit) },
        };

        /// <summary>
        /// Builds everything and activates it; returns the main menu view.
        /// </summary>
        public static GameObject Build()
        {
            // Runs first, so every unit, ammunition and map placeholder is already registered when
            // the roots below are activated and their scripts wake.
            RegisterUnitsAndMaps();

            GameObject camera = MainCamera();
            GameObject sun = Root("Directional Light", typeof(Light));
            GameObject game = Root("GameManager", typeof(GameManager), typeof(AudioSource));
            GameObject events = Root("EventManager", typeof(EventManager));
            GameObject eventSystem = Root("EventSystem", typeof(EventSystem));
            GameObject audio = Root("AudioManager", typeof(AudioManager));
            GameObject battle = Battle();
            // Created as a root like the others, so the sizes set next are in place before
            // TerrainGrid wakes.
            GameObject grid = Root("TerrainGrid", typeof(TerrainGrid));
            // 59 matches the x extent of the ground box that RegisterUnitsAndMaps gives each map.
            grid.GetComponent<TerrainGrid>().xSize = 59;
            grid.GetComponent<TerrainGrid>().ySize = 64;
            GameObject canvas = Canvas();

            // These GameManager fields are wired while its root is still inactive, so they are
            // already set when GameManager's own Awake runs.
            GameManager gm = game.GetComponent<GameManager>();
            gm.viewManager = canvas.GetComponent<ViewManager>();
            gm.sun = sun;
            // The same HpUp object is both registered as a prefab and held here as the first and
            // only entry.
            gm.unitParticlePrefab = new[] { HpUpParticle() };
            // i runs from 1 to 6, giving paths "Skyboxes/scene01" to "Skyboxes/scene06", the same
            // numbering as the six maps registered earlier.
            for (int i = 1; i <= 6; i++)
                gm.skyboxList.Add(Resources.Load("Skyboxes/scene0" + i, typeof(Material)) as Material);

            // GameManager before the canvas: ViewManager.Awake and the views reach it through
            // its Instance, which would otherwise make a second, empty one.
            foreach (GameObject root in new[] { camera, sun, game, events, eventSystem, audio, battle, grid, canvas })
                root.SetActive(true);
            // transform.Find only looks at direct children by name. MainView was made with Ui
            // rather than Hidden, so it is active once the canvas is active.
            return canvas.transform.Find("MainView").gameObject;
        }

        // ------------------------------------------------------------ helpers

        /// <summary>A new inactive root object with the given components.</summary>
        static GameObject Root(string name, params Type[] components)
        {
            // SetActive(false) comes before any AddComponent, so none of the added scripts can
            // wake before its fields are wired.
            GameObject go = new GameObject(name);
            // A root stays inactive until Build's activation loop switches it on. Prefab
            // placeholders are never in that loop and stay inactive.
            go.SetActive(false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A new object under parent (which is inside an inactive root) with the given components.</summary>
        static GameObject Child(Transform parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the child's local position, rotation and scale rather than its
            // world values. The child itself stays active and wakes together with its root.
            go.transform.SetParent(parent, false);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A UI object: a child with a RectTransform first.</summary>
        static GameObject Ui(Transform parent, string name, params Type[] components)
        {
            // The RectTransform goes on before the other components, so the UI components added
            // next already have one on the object.
            GameObject go = Child(parent, name, typeof(RectTransform));
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A UI child that is hidden until the game shows it (panels, dialogs).</summary>
        static GameObject Hidden(Transform parent, string name, params Type[] components)
        {
            GameObject go = Ui(parent, name, components);
            // Only this child is deactivated, so it stays hidden after its root is switched on,
            // until game code activates it.
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Shorthand that returns the Text component of a new UI child rather than its object.
        /// </summary>
        static Text Txt(Transform parent, string name)
        {
            return Ui(parent, name, typeof(Text)).GetComponent<Text>();
        }

        /// <summary>
        /// Shorthand that returns the Image component of a new UI child rather than its object.
        /// </summary>
        static Image Img(Transform parent, string name)
        {
            return Ui(parent, name, typeof(Image)).GetComponent<Image>();
        }

        /// <summary>Images group/name0..: the rarity and star marks, rank images, flags.</summary>
        static GameObject[] Marks(Transform parent, string group, params string[] names)
        {
            // Creates one group object. Each name gets an Image child in it, and marks[i] is the
            // child named names[i]. For example, Numbered(1, 5) fills marks[0..4] with children
            // "1" to "5".
            Transform g = Ui(parent, group).transform;
            GameObject[] marks = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++) marks[i] = Img(g, names[i]).gameObject;
            return marks;
        }

        static Text[] Texts(Transform parent, string group, string prefix, int count)
        {
            // Child names are the prefix plus an index from zero. For example, prefix "A" with
            // count 6 gives "A0" to "A5", held in texts[0..5].
            Transform g = Ui(parent, group).transform;
            Text[] texts = new Text[count];
            for (int i = 0; i < count; i++) texts[i] = Txt(g, prefix + i);
            return texts;
        }

        static string[] Numbered(int first, int count)
        {
            // Gives count consecutive numbers from first as text. For example, Numbered(0, 4)
            // gives "0" to "3", and Numbered(1, 5) gives "1" to "5".
            string[] names = new string[count];
            for (int i = 0; i < count; i++) names[i] = (first + i).ToString();
            return names;
        }

        /// <summary>Sets a field by reflection: the private [SerializeField] ones.</summary>
        static Sprite Blank()
        {
            // Every caller gets the sprite at the path "UI/Sprites/blank".
            return Resources.Load("UI/Sprites/blank", typeof(Sprite)) as Sprite;
        }

        // ------------------------------------------------------------ prefabs

        static void RegisterUnitsAndMaps()
        {
            // Walks every UnitType value except Invalid. The barracks soldier list below walks the
            // same set.
            foreach (UnitType type in Enum.GetValues(typeof(UnitType)))
            {
                if (type == UnitType.Invalid) continue;
                Type unitClass;
                // A type missing from UnitClasses gets the plain GameUnit class.
                if (!UnitClasses.TryGetValue(type, out unitClass)) unitClass = typeof(GameUnit);
                // The placeholder is named after the enum value and carries an Animator next to
                // its unit class.
                GameObject unit = Root(type.ToString(), unitClass, typeof(Animator));
                // This is the one class-specific field set here: the RecBloodUnit placeholder
                // carries RecBloodValue 5.
                if (unitClass == typeof(RecBloodUnit)) unit.GetComponent<RecBloodUnit>().RecBloodValue = 5;
                // Each unit gets an empty child named "body".
                Child(unit.transform, "body");
                // Registered under the enum name, so UnitType.Archer becomes
                // "Prefabs/Units/Archer".
                Resources.Register("Prefabs/Units/" + type, unit);
            }
            foreach (string name in Ammunition)
                Resources.Register("Prefabs/ammunition/" + name, Root(name, typeof(FireBall)));
            for (int i = 1; i <= 6; i++)
            {
                // The ground: a box over the whole board, x -29.5..29.5, z -16..16.
                GameObject map = Root("scene0" + i, typeof(BoxCollider));
                // The tag is set on the placeholder that every map registration carries.
                map.tag = "Ground";
                BoxCollider box = map.GetComponent<BoxCollider>();
                box.center = Vector3.zero;
                // Centred at zero, the size gives the ranges in the comment above: half of 59 is
                // 29.5 and half of 32 is 16. The height 0.2 spans y -0.1 to 0.1.
                box.size = new Vector3(59f, 0.2f, 32f);
                Resources.Register("Prefabs/Maps/scene0" + i, map);
            }
        }

        /// <summary>The healing effect a unit shows (GameManager.unitParticlePrefab[0]).</summary>
        static GameObject HpUpParticle()
        {
            // An empty root: it carries no component beyond its Transform.
            GameObject particle = Root("HpUp");
            Resources.Register("Prefabs/Particles/HpUp", particle);
            return particle;
        }

        /// <summary>The equipment list item of the barracks: the drag source.</summary>
        static GameObject EquipmentItem(BarracksView barracks)
        {
            // Built as an inactive root with a RectTransform, so it can be registered as a UI
            // prefab. Its Image shows the blank sprite.
            GameObject item = Root("EquipmentItem", typeof(RectTransform), typeof(Image), typeof(EquipmentInfo), typeof(DragMe));
            item.GetComponent<Image>().sprite = Blank();
            EquipmentDisplay(item);
            // Each item's DragMe points back at the barracks view that created it.
            item.GetComponent<DragMe>().BarracksView = barracks;
            Resources.Register("Prefabs/UI/EquipmentItem", item);
            return item;
        }

        /// <summary>EquipmentInfo's icon, rarity marks and star marks as children of its object.</summary>
        static void EquipmentDisplay(GameObject go)
        {
            EquipmentInfo info = go.GetComponent<EquipmentInfo>();
            info.EquipmentImage = Img(go.transform, "Icon");
            // Four rarity marks "0" to "3" and five star marks "1" to "5". OpenBoxView and the
            // barracks info panel use the same layout.
            info.RarityImage = Marks(go.transform, "Rarity", Numbered(0, 4));
            info.StarImage = Marks(go.transform, "Stars", Numbered(1, 5));
        }

        /// <summary>A row of the rank list.</summary>
        static GameObject RankRow()
        {
            GameObject row = Root("RankListItem", typeof(RectTransform));
            // The Star image is a child of the Rank image, not of the row itself.
            Img(Img(row.transform, "Rank").transform, "Star");
            Txt(row.transform, "Num");
            Txt(row.transform, "Name");
            Txt(row.transform, "Cups");
            Resources.Register("Prefabs/UI/RankListItem", row);
            return row;
        }

        // ------------------------------------------------------------ scene objects

        static GameObject MainCamera()
        {
            // All these scripts share the one camera object. Its tag is "MainCamera", the tag
            // Unity's Camera.main looks for.
            GameObject cam = Root("Main Camera", typeof(Camera), typeof(TouchInputController), typeof(Controller),
                                  typeof(Character), typeof(AdManager), typeof(Skybox));
            cam.tag = "MainCamera";
            return cam;
        }

        static GameObject Battle()
        {
            GameObject battle = Root("BattleManager", typeof(BattleManager));
            BattleManager bm = battle.GetComponent<BattleManager>();
            // Both teams are active children of the inactive root, so they wake together with
            // BattleManager.
            bm.myteam = Child(battle.transform, "MyTeam", typeof(Team));
            bm.opteam = Child(battle.transform, "OpTeam", typeof(Team));
            // My team gets id 0 and the opponent gets id 1.
            bm.myteam.GetComponent<Team>().teamid = 0;
            bm.opteam.GetComponent<Team>().teamid = 1;
            return battle;
        }

        static GameObject Canvas()
        {
            GameObject canvas = Root("Canvas", typeof(RectTransform), typeof(CanvasScaler), typeof(ViewManager));
            Transform c = canvas.transform;
            ViewManager vm = canvas.GetComponent<ViewManager>();

            // the screens, switched by ViewManager; only the first starts shown
            GameObject main = Ui(c, "MainView", typeof(MainView), typeof(Animator));
            GameObject shop = Hidden(c, "ShopView", typeof(ShopView), typeof(Animator));
            GameObject barracks = Hidden(c, "BarracksView", typeof(BarracksView), typeof(Animator));
            GameObject rank = Hidden(c, "RankView", typeof(RankListView));
            GameObject battle = Hidden(c, "BattleView");
            GameObject over = Hidden(c, "GameOverView");
            // The views are listed in this fixed order: main, shop, barracks, rank, battle, game
            // over.
            vm._theViews = new[] { main, shop, barracks, rank, battle, over };

            vm._overView = Img(c, "OverView");
            // Fully transparent black (alpha 0), so the overlay starts invisible although its
            // object is active.
            vm._overView.color = new Color(0, 0, 0, 0);

            // the dialogs
            GameObject message = Hidden(c, "MessageView", typeof(MessageView), typeof(LocalizationText), typeof(Text));
            // The MessageView reads its LocalizationText from its own object, so both sit on the
            // same dialog.
            message.GetComponent<MessageView>().localizationText = message.GetComponent<LocalizationText>();
            vm.messageView = message;
            vm.ConfirmDlgView = Hidden(c, "ConfirmDlgView");
            vm.RefreshView = Hidden(c, "RefreshView");
            vm.RateUsView = Hidden(c, "RateUsView");
            // Built once and handed to both MainView and ShopView, so both reference the same
            // chest-opening view.
            GameObject openBox = OpenBoxView(c);

            MainView(main, openBox);
            ShopView(shop, openBox);
            BarracksView(barracks);
            // RankRow registers the row as a prefab and also returns it for the view.
            rank.GetComponent<RankListView>().RankListPrefab = RankRow();
            GameObject scroll = Ui(rank.transform, "RankListScroll");
            // This gives the path RankView/RankListScroll/Viewport/Content, with the scrollbar
            // next to Viewport.
            Ui(Ui(scroll.transform, "Viewport").transform, "Content");
            Ui(scroll.transform, "Scrollbar Vertical", typeof(Scrollbar));
            rank.GetComponent<RankListView>().RankListScroll = scroll;

            // the battle screen's joystick knob (the rest of that screen is missing)
            GameObject knob = Ui(battle.transform, "JoyStick", typeof(Image), typeof(JoyStick));
            // The knob starts 150 units right and up from its anchor.
            knob.GetComponent<RectTransform>().anchoredPosition = new Vector2(150, 150);
            return canvas;
        }

        static GameObject OpenBoxView(Transform canvas)
        {
            GameObject view = Hidden(canvas, "OpenBoxView", typeof(OpenBoxView), typeof(Animator));
            OpenBoxView ob = view.GetComponent<OpenBoxView>();
            // The nesting is Base, then ShowBox, then the icon, marks and texts. Each level is a
            // separate field.
            ob.BaseView = Ui(view.transform, "Base");
            ob.ShowBoxView = Ui(ob.BaseView.transform, "ShowBox");
            Transform show = ob.ShowBoxView.transform;
            ob.EquipmentImage = Img(show, "Icon");
            ob.RarityImage = Marks(show, "Rarity", Numbered(0, 4));
            ob.StarImage = Marks(show, "Stars", Numbered(1, 5));
            // Six attribute texts A0 to A5 and six value texts C0 to C5, paired by index.
            ob.AText = Texts(show, "Attributes", "A", 6);
            ob.CText = Texts(show, "Values", "C", 6);
            return view;
        }

        static void MainView(GameObject view, GameObject openBox)
        {
            MainView mv = view.GetComponent<MainView>();
            Transform v = view.transform;
            mv.OpenBoxView = openBox;

            mv.goldText = Txt(v, "Gold");
            mv.diamondText = Txt(v, "Diamond");
            mv.CupsCountText = Txt(v, "Cups");
            // One Rank image per RankName value, named after it and in its declaration order.
            mv.RankImage = Marks(v, "Rank", Enum.GetNames(typeof(RankName)));
            mv.StarImage = Marks(v, "Star", Numbered(1, 5));
            mv.Flag = Marks(v, "Flag", Numbered(0, 3));

            Transform boxes = Ui(v, "Boxes").transform;
            // There are exactly three chest slots, Box0 to Box2, each with a Time text and an
            // Image child.
            mv.Box = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                mv.Box[i] = Ui(boxes, "Box" + i);
                Txt(mv.Box[i].transform, "Time");
                Img(mv.Box[i].transform, "Image");
            }

            mv.Setting = Hidden(v, "Setting");
            // The array is filled in two steps: entry 1 is the "Off" image, which is a child of
            // entry 0, so entry 0 must exist first.
            mv.MusicButton = new[] { Ui(mv.Setting.transform, "Music"), null };
            mv.MusicButton[1] = Img(mv.MusicButton[0].transform, "Off").gameObject;
            mv.SoundButton = new[] { Ui(mv.Setting.transform, "Sound"), null };
            mv.SoundButton[1] = Img(mv.SoundButton[0].transform, "Off").gameObject;

            mv.SetName = Hidden(v, "SetName");
            // The field is nested as SetName/Base/InputField, and no MainView field points at it.
            Ui(Ui(mv.SetName.transform, "Base").transform, "InputField", typeof(InputField));

            mv.UnlockBox = Hidden(v, "UnlockBox");
            // The UnlockBox dialog's Time text sits under a lower-case "base" child.
            Txt(Ui(mv.UnlockBox.transform, "base").transform, "Time");

            mv.waitOpenBox = Hidden(v, "WaitOpenBox");
            Transform wait = Ui(mv.waitOpenBox.transform, "base").transform;
            Txt(wait, "Time");
            // The gem price text sits one level deeper than Time, under "openByGem".
            Txt(Ui(wait, "openByGem").transform, "GemPay");

            mv.OpenBox = Hidden(v, "OpenBox");
            mv.GuidePanelView = Hidden(v, "GuidePanel");
        }

        static void ShopView(GameObject view, GameObject openBox)
        {
            ShopView sv = view.GetComponent<ShopView>();
            Transform v = view.transform;
            sv.OpenBoxView = openBox;
            sv.goldText = Txt(v, "Gold");
            sv.diamondText = Txt(v, "Diamond");
            sv.RestoreButton = Ui(v, "RestoreButton");
            sv.SH = Ui(v, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();

            // The buttons start in their home places: the chest button in the list, the coin and
            // diamond buttons under their first goods; RefreshView moves them as the list scrolls.
            sv.ScrollView = Ui(v, "ScrollView").transform;
            sv.Chest3 = Ui(sv.ScrollView, "Chest3");
            sv.Coin1 = Ui(sv.ScrollView, "Coin1");
            sv.Coin4 = Ui(sv.ScrollView, "Coin4");
            sv.Diamond1 = Ui(sv.ScrollView, "Diamond1");
            sv.ChestButton = Ui(sv.ScrollView, "ChestButton");
            // The coin and diamond buttons start as children of their first goods, unlike the
            // chest button, which hangs directly in the scroll view.
            sv.CoinButton = Ui(sv.Coin1.transform, "CoinButton");
            sv.DiamondButton = Ui(sv.Diamond1.transform, "DiamondButton");
        }

        static void BarracksView(GameObject view)
        {
            BarracksView bv = view.GetComponent<BarracksView>();
            Transform v = view.transform;

            // the soldier models, one named after each soldier type
            bv._soldierList = Ui(v, "Soldiers");
            foreach (UnitType type in Enum.GetValues(typeof(UnitType)))
                if (type != UnitType.Invalid)
                    Child(bv._soldierList.transform, type.ToString(), typeof(Animator));
            bv._previosButton = Ui(v, "Previous");
            bv._nextButton = Ui(v, "Next");
            bv.soldierInfoText = Txt(v, "SoldierInfo");
            bv.UnitACText = new Text[6];
            Transform stats = Ui(v, "Stats").transform;
            // UnitACText[i] is the text named statNames[i], so the index order Attack, HP,
            // Defense, Speed, Crit, Dodge is fixed here.
            string[] statNames = { "Attack", "HP", "Defense", "Speed", "Crit", "Dodge" };
            for (int i = 0; i < 6; i++) bv.UnitACText[i] = Txt(stats, statNames[i]);
            // The field named Image holds the hidden "Guide" object, not an Image component.
            bv.Image = Hidden(v, "Guide");
            bv.GetCoins = Txt(v, "GetCoins");

            // the four wear slots: drop targets of their own equipment type
            Transform wear = Ui(v, "Wear").transform;
            bv.wearEquipmentInfo = new EquipmentInfo[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject slot = Ui(wear, WearSlots[i], typeof(Image), typeof(EquipmentInfo), typeof(DropMe));
                EquipmentDisplay(slot);
                DropMe drop = slot.GetComponent<DropMe>();
                // The slot index becomes the equipment type this slot accepts. Slot 0, "Helmet",
                // takes EquipmentType 0.
                drop.type = (EquipmentType)i;
                // Each slot's DropMe uses the Image on its own slot object as its container image.
                drop.containerImage = slot.GetComponent<Image>();
                drop.BarracksView = bv;
                // The same EquipmentInfo that EquipmentDisplay just wired is what the view reads
                // for this wear slot.
                bv.wearEquipmentInfo[i] = slot.GetComponent<EquipmentInfo>();
            }

            // the equipment list
            bv._equipsList = Ui(Ui(Ui(v, "Equipments").transform, "Viewport").transform, "Content");
            // The list prefab's DragMe is given this same view, so drags from it and drops on the
            // wear slots refer to one BarracksView.
            bv._equipmentPrefab = EquipmentItem(bv);

            // the selected item's panel, with the slot that feeds another item to it
            bv._equipmentInfo = Hidden(v, "EquipmentInfo");
            Transform info = bv._equipmentInfo.transform;
            bv.EquipmentImage = Img(info, "Icon");
            bv.RarityImage = Marks(info, "Rarity", Numbered(0, 4));
            bv.StarImage = Marks(info, "Stars", Numbered(1, 5));
            bv.EquipmentLv = Txt(info, "Lv");
            bv.ExpSlider = Ui(info, "ExpSlider", typeof(Slider)).GetComponent<Slider>();
            // The fill image is a child of the slider object.
            bv.ExpSliderFillImage = Img(bv.ExpSlider.transform, "Fill");
            bv.ExpUp = Hidden(info, "ExpUp");
            bv.ExpUpCount = Txt(bv.ExpUp.transform, "Count");
            bv.AText = Texts(info, "Attributes", "A", 6);
            bv.CText = Texts(info, "Values", "C", 6);
            bv.SaleCount = Txt(Ui(info, "Sale").transform, "Text");
            // This is the feed slot: a drop target with its own Image, sitting inside the selected
            // item's panel.
            GameObject feed = Ui(info, "Feed", typeof(Image), typeof(DropMeByExp));
            DropMeByExp byExp = feed.GetComponent<DropMeByExp>();
            byExp.containerImage = feed.GetComponent<Image>();
            // DropMeByExp gets the blank sprite here, while the view's own ExpSliderFillImage is
            // the Fill image under the slider.
            byExp.ExpSliderFillImage = Blank();
            byExp.BarracksView = bv;
        }
    }
}
