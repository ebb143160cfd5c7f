// The scene table: for each level that the game loads, the named objects that its scripts look up, the scripts
// on them and the inspector values that the code reads. Nothing visual: every other field the inspector would
// have linked is filled by the engine stand-in with a blank placeholder when the level is built.
// Which script sits in which scene is read from the code (../shared/scenes.md, section 2): the persistent
// managers (DontDestroyOnLoad) are in Init, the data managers each in a scene of its own name that
// DataLoading.Scene lists. The "_Pad" twins are not here: a normal run never loads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralratia;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        // The data managers, each in its own scene of that name, loaded by DataLoading in this order
        // (MonsterManager before AreaManager, MonsterSkillManager before MonsterAIManager: the second reads the first's data).
        static readonly Type[] DataManagers =
        {
            typeof(BGMManager), typeof(SFXManager), typeof(ItemManager), typeof(CharacterManager), typeof(CharacterSkillManager),
            typeof(MonsterManager), typeof(MonsterSkillManager), typeof(MonsterAIManager), typeof(AreaManager),
            typeof(PvPSkillManager), typeof(PvPAIManager), typeof(BuffManager), typeof(TutorialStringManager),
            typeof(ShopManager), typeof(UserInfo), typeof(PvPInfo), typeof(DynamicIconImageCapture),
        };

        // The menu's tabs, each a scene that Loading adds to Menu: its root "Parent_<X>" holds "Root_<X>/<X>", X the
        // name of its script (Menu looks them up by these names).
        static readonly (string scene, Type script)[] MenuTabs =
        {
            ("Main", typeof(Main)), ("Inventory", typeof(Inventory)), ("Shop", typeof(Shop)),
            ("SkillTree", typeof(SkillTree)), ("Party", typeof(Party)), ("SelectStage", typeof(StageSelect)),
        };

        // A table whose file is not named after its field (field name minus "Asset").
        static readonly Dictionary<string, string> TableNames = new Dictionary<string, string>
        {
            ["MonsterManager.Asset"] = "Monster",
        };

        // The playable classes, in the Char table's order.
        static readonly string[] Classes = { "Knight", "Temple Knight", "Assassin", "Barbarian", "Archer", "Hunter", "Mage", "Saint" };

        // The scripts' fields that hold what their code instantiates at run time (popups): None in the scenes.
        static readonly string[] Unlinked =
        {
            "GameManager.UseRebirthPopup", "GameManager.BuyRebirthPopup", "GameManager.BuySelectRebirthPopup",
            "GameManager.BuySelectRebirthConfirmPopup", "GameManager.PhasePopup", "GameManager.CashBuySelectPopup",
            "GameManager.BuyInevenPopup", "GameManager.ConnectPopup", "GameManager.NetErrorPopup", "GameManager.ExcptionPopup",
            "GameManager.MenuPopup", "GameManager.IAPPopup", "GameManager.BuyResultPoupup", "GoldCash.IAPPopup",
            "Popup_IAP.ConnectPopup", "Popup_Scroll_Buy.ConnectPopup", "Popup_Enchant.ItemListBuyPopup", "GameOver.ConnectPopup",
            // The menu's tabs are scenes of their own: Menu hands each tab itself and its gold and cash bar (Menu.Init*).
            "Main.Menu", "Inventory.Menu", "Shop.Menu", "SkillTree.Menu", "Party.Menu", "StageSelect.Menu",
            "Main._GoldCash", "Inventory._GoldCash", "Shop._GoldCash", "SkillTree._GoldCash", "Party._GoldCash", "StageSelect._GoldCash",
            // A unit's skill target and a bullet's shooter and target: set by the battle's code.
            "SkillEvent._target", "Bullet._parents", "Bullet._target",
            // The inventory's item icons: made by its code for the items that the hero wears or the bag holds.
            "Inventory.EquipItems", "Inventory.InvenItems", "Inventory.SocketItems",
            // The enchant effect's popup: the item and skill popup's in one prefab, the party skill popup's in the other.
            "Enchant_Effect.Popup", "Enchant_Effect.PatyPopup",
        };

        public static void Register()
        {
            Player.Unlinked.UnionWith(Unlinked);
            Level("Init", () =>
            {
                Obj("Settings", typeof(Settings)).Set<Settings>(s =>
                {
                    s._vendor = Vendor.Android;
                    s._selCode = SelCode.SALE_CODE_ANDROID;
                    s._market = Market.ANDROID;
                    s._trialCode = TrialCode.TRIAL_PAY_REGISTER_ANDROID;
                    s._pid = Pid.Plus;
                    s._gameID = 1001;   // ALVIVEXPlayerPrefs.Start takes its last four digits
                    s._emulater = false;
                    s._testServer = false;
                    s._serverIP = Environment.GetEnvironmentVariable("RALRATIA_SERVER") ?? "127.0.0.1";   // the server stand-in on this machine
                    s._userdata = false;
                    s.Cheat = false;
                    // Text colours by item grade (Normal..Legendary) and by enchant level.
                    s.GradeColors = new[] { Color.white, Color.green, new Color(0.3f, 0.5f, 1f, 1f), new Color(0.7f, 0.3f, 1f, 1f), new Color(1f, 0.6f, 0f, 1f) };
                    s.EnchantColors = Enumerable.Range(0, 16).Select(i => Color.Lerp(Color.white, Color.yellow, i / 15f)).ToArray();
                });
                Obj("ALVIVEXPlayerPrefs", typeof(ALVIVEXPlayerPrefs));   // its Start sets the save path before MyInfo.Start reads it
                Obj("FileManager", typeof(FileManager));
                Obj("VibraterManager", typeof(VibraterManager));
                Obj("MyInfo", typeof(MyInfo)).Set<MyInfo>(m => { m.m_fSlowSpeed = 0.5f; m.m_fFastSpeed = 1.5f; });   // the option's slow and fast game speeds
                Obj("StatisticsInfo", typeof(StatisticsInfo));
                Obj("InputManager", typeof(InputManager));
                Obj("StringManager", typeof(StringManager));
                Obj("TipStringManager", typeof(TipStringManager));
                Obj("NetworkManager", typeof(NetworkManager));
                Obj("RalratiaADListener", typeof(RalratiaADListener));
                Obj("Init", typeof(Init));
            });

            Level("Logo", () =>
            {
                MainCamera();
                var logo = Obj("Logo", typeof(Logo));
                var clip = Obj("Logo/logo", typeof(Logo_Ani), typeof(Animation));   // the clip that sends Event_End
                logo.Set<Logo>(l => l.logo = clip);
                clip.Set<Logo_Ani>(a => a.logo = logo.GetComponent<Logo>());
            });

            Level("Title", () =>
            {
                MainCamera();
                var bgm = Obj("BGM", typeof(AudioSource));
                Obj("Title", typeof(TitleUI), typeof(Animation)).Set<TitleUI>(t => t.BGM = bgm.GetComponent<AudioSource>());
            });

            Level("DataLoading", () =>
            {
                MainCamera();
                Obj("DataLoading", typeof(DataLoading)).Set<DataLoading>(d => d.Scene = DataManagers.Select(t => t.Name).ToArray());
            });
            foreach (var t in DataManagers)
                Level(t.Name, () => Obj(t.Name, t));
            // The music by BGMList number ("Musics/<name>"), the sound effects by SFXList number.
            Level(nameof(BGMManager), () => Obj(nameof(BGMManager), typeof(BGMManager))
                .Set<BGMManager>(b => b.MusicList = Enum.GetNames(typeof(BGMList)).Where(n => n != nameof(BGMList.BGM_Max)).ToArray()));
            Level(nameof(SFXManager), () => Obj(nameof(SFXManager), typeof(SFXManager))
                .Set<SFXManager>(m => m.Sounds = Enum.GetNames(typeof(SFXList)).Where(n => n != nameof(SFXList.SFX_Max)).Select(n => new AudioClip { name = n }).ToArray()));
            Level(nameof(DynamicIconImageCapture), () => Obj(nameof(DynamicIconImageCapture), typeof(DynamicIconImageCapture))
                .Set<DynamicIconImageCapture>(d => d.RenderMaterial = new Material((Shader)null)));

            Level("GameStart", () =>
            {
                MainCamera();
                var ui = Obj("GameStart", typeof(GameStartUI));
                // Slot i: the slot button "0i_Slot" (its number from the name), then its mode and info texts and the
                // delete button "Button_Delete_S0i" (the fourth object of the slot's tree, its number at 15-16).
                var slots = Enumerable.Range(1, 3).Select(i =>
                {
                    string slot = "GameStart/SelectSlot/0" + i + "_Slot";
                    var s = Obj(slot, typeof(UIButton));
                    Obj(slot + "/Mode", typeof(SpriteText));
                    Obj(slot + "/Info", typeof(SpriteText));
                    Obj(slot + "/Button_Delete_S0" + i, typeof(UIButton));
                    return s;
                }).ToArray();
                ui.Set<GameStartUI>(g =>
                {
                    g.Popup_Input_Prefab = Asset("Popup_Input", typeof(Popup_Input));
                    g.m_SelectSlotFrame = Get("GameStart/SelectSlot");
                    g.m_SlotList = slots;
                    g.m_ModeText = slots.Select(s => s.transform.FindChild("Mode").GetComponent<SpriteText>()).ToArray();
                    g.m_InfoText = slots.Select(s => s.transform.FindChild("Info").GetComponent<SpriteText>()).ToArray();
                    g.m_DeleteButton = slots.Select(s => s.transform.GetChild(2).GetComponent<UIButton>()).ToArray();
                });
                // The settings panel: a child of the GameStart screen (GameStartUI looks it up in its children).
                var setting = Obj("GameStart/Setting", typeof(SettingUI));
                // Option toggles in pairs, in this order: BGM, SFX, speed, vibration, push; each name starts with the
                // option's number, 01 to 05 (SettingUI reads it from the first two characters).
                var options = new[] { "BGM", "SFX", "Speed", "Vibration", "Push" };
                for (int n = 0; n < options.Length; n++)
                    for (int i = 0; i < 2; i++) Obj("GameStart/Setting/Option/0" + (n + 1) + options[n] + i, typeof(UIStateToggleBtn));
                Obj("GameStart/Setting/Tip/List", typeof(UIScrollList));
                Obj("GameStart/Setting/Tip/Index", typeof(SpriteNumber));
                Obj("GameStart/Setting/Tip/Count", typeof(SpriteNumber));
                Obj("GameStart/Setting/About/Text", typeof(SpriteText));
                Obj("GameStart/Setting/Data/Head", typeof(SpriteText));
                Obj("GameStart/Setting/Data/Body", typeof(SpriteText));
                setting.Set<SettingUI>(s =>
                {
                    s.m_OptionFrame = Get("GameStart/Setting/Option");
                    s.m_TipFrame = Get("GameStart/Setting/Tip");
                    s.m_AboutFrame = Get("GameStart/Setting/About");
                    s.m_DataFrame = Get("GameStart/Setting/Data");
                });
                Obj("AppInfo", typeof(AppInfo));
            });

            Level("Loading", () =>
            {
                MainCamera();
                Obj("Loading", typeof(Loading)).Set<Loading>(l => l.strSubMenu = MenuTabs.Select(m => m.scene).ToArray());
            });

            Level("Menu", () =>
            {
                var camera = MainCamera();
                var bar = Obj("Gold&Cash/Gold&Cash", typeof(GoldCash)).Set<GoldCash>(g => g.Popup_IAP_Prefab = PopupIAP());
                var slots = PartySlots("Menu");
                Obj("Menu", typeof(Menu)).Set<Menu>(m =>
                {
                    m.MainCamera = camera;
                    m._GoldCash = bar.GetComponent<GoldCash>();
                    m.Parent_PartySlot = Get("Menu/PartySlot");
                    m.PartySlots = slots;
                });
            });
            foreach (var (scene, script) in MenuTabs)
                Level(scene, () => Tab(script));
            // The hero carousel (a hero every CenterWidth): a holder "Character/<class>" for each class (Char table order), touched by its collider, with its level
            // badge, its exp gauge and its lock icon; Party puts the hero's model in it under the class name.
            Level("Party", () =>
            {
                Tab(typeof(Party)).Set<Party>(p => p.CenterWidth = 240f);   // the carousel: one hero every quarter screen
                foreach (var name in Classes)
                {
                    string holder = "Parent_Party/Root_Party/Character/" + name;
                    Obj(holder, typeof(BoxCollider));
                    Obj(holder + "/Level/LevelNumber", typeof(SpriteNumber));
                    Obj(holder + "/EXP/Gauge");
                    Obj(holder + "/Lock_Icon");
                }
                Get("Parent_Party/Root_Party/Character").AddComponent<Animation>();   // its side turn when a hero comes to the centre
            });
            // The inventory: the six equip slots (Helmet, Armor, Weapon, Shield, two accessories) on the left, the bag page's
            // ten slots on the right, each a slot of its kind that touches hit and a control whose tap calls the Inventory's
            // method of the slot's name; three sockets an equip slot.
            Level("Inventory", () =>
            {
                var tab = Tab(typeof(Inventory));
                string root = "Parent_Inventory/Root_Inventory/Inventory/";
                var equip = Enumerable.Range(0, 6).Select(i => Slot(root + "Equip_Slot_" + (i + 1), Slot_Type.Equip, -400 + 100 * (i % 2), 150 - 100 * (i / 2), typeof(UIStateToggleBtn))).ToArray();
                var bag = Enumerable.Range(0, 10).Select(i => Slot(root + "Inven_Slot_" + (i + 1), Slot_Type.Inven, 40 + 90 * (i % 5), 100 - 90 * (i / 5), typeof(UIButton))).ToArray();
                foreach (var slot in equip.Concat(bag))
                    slot.Set<UIControl>(c => { c.scriptWithMethodToInvoke = tab.GetComponent<Inventory>(); c.methodToInvoke = slot.name; });
                tab.Set<Inventory>(t =>
                {
                    t.Popup_Enchant_Prefab = EnchantPopup("Popup_Enchant_Prefab", typeof(Popup_Enchant));
                    t.EquipSlots = equip;
                    t.InvenSlots = bag;
                    t.EquipItems = new GameObject[equip.Length];
                    t.InvenItems = new GameObject[bag.Length];
                    t.SocketSlots = new GameObject[equip.Length * 3];
                    t.SocketItems = new GameObject[equip.Length * 3];
                });
            });
            // The item icons ("Item Icons/<Icon>"): an equipment's names the class that wears it (any, for an accessory) and the
            // equip slots that it goes in.
            foreach (var (table, first) in new[] { ("EquipItemInfo", 2), ("AccessaryItemInfo", 1) })
            {
                var reader = new ExcelReader();
                if (!reader.LoadAsset(Resources.Load(table) as TextAsset)) continue;
                for (int row = first; row < reader.RowsCount; row++)
                {
                    string part = first == 2 ? reader.GetString(row, 28) : "Accessary", wearer = first == 2 ? reader.GetString(row, 29) : "All";
                    int[] slots = part == "Accessary" ? new[] { (int)ItemSlotType.Accessary1, (int)ItemSlotType.Accessary2 } : new[] { (int)Enum.Parse(typeof(ItemSlotType), part) };
                    Prefab("Item Icons/" + reader.GetString(row, 11), () =>
                    {
                        var icon = new GameObject("Icon", typeof(ItemInfo));
                        icon.Set<ItemInfo>(i => { i.EnableCharacter = wearer == "All" ? new string[0] : new[] { wearer }; i.SlotNum = slots; });
                        return icon;
                    });
                }
            }
            // The skill tree: a skill set for each class, named by the class (SkillTree.Init picks the party's by name), with its
            // twelve icons; twelve skill slots, the pairs that unlock together (2-3, 4-5, ... 10-11) grouped, one usable at a time;
            // the five party skill slots.
            Level("SkillTree", () =>
            {
                var tab = Tab(typeof(SkillTree));
                string root = "Parent_SkillTree/Root_SkillTree/SkillTree/";
                var sets = Classes.Select(name =>
                {
                    for (int n = 1; n <= 12; n++)
                        Obj(root + "Characters/" + name + "/SkillTree/Skill_" + n, typeof(SkillInfo), typeof(MeshRenderer))
                            .Set<SkillInfo>(s => s.strIcon = "Skill Icons/" + name + "/Skill_" + n);
                    return Get(root + "Characters/" + name);
                }).ToArray();
                GameObject EnchantSlot(string slot, Type script)
                {
                    foreach (var part in new[] { "Lock", "Max", "EnchantLv" }) Obj(slot + "/" + part);
                    foreach (var number in new[] { "Max", "Max_1", "Lv", "Lv_1" }) Obj(slot + "/EnchantLv/" + number, typeof(SpriteNumber));
                    Obj(slot + "/Button_Enchant", typeof(UIButton));
                    return ButtonClips(Obj(slot, script, typeof(Animation)), "Event");
                }
                var slots = Enumerable.Range(1, 12).Select(n => EnchantSlot(root + "SkillSlots/Slot_" + n, typeof(SkillSlot)).GetComponent<SkillSlot>()).ToArray();
                var party = Enumerable.Range(1, 5).Select(n => EnchantSlot(root + "PartySkillSlots/Slot_" + n, typeof(PartySkillSlot)).GetComponent<PartySkillSlot>()).ToArray();
                for (int i = 1; i < 11; i++)
                {
                    int other = i % 2 == 1 ? i + 1 : i - 1;
                    slots[i].GroupSlot = slots[other];
                    slots[i].GroupSlotNum = other;
                }
                slots[0].GroupSlotNum = slots[11].GroupSlotNum = -1;
                tab.Set<SkillTree>(t =>
                {
                    t.Characters = sets;
                    t.SkillSlots = slots;
                    t.PartySkillSlots = party;
                    t.Popup_Enchant_Prefab = EnchantPopup("Popup_Enchant_Prefab", typeof(Popup_Enchant));
                    t.Popup_PartyEnchant_Prefab = EnchantPopup("Popup_PartyEnchant_Prefab", typeof(Popup_PartySkill_Enchant));
                });
            });
            // The stage map: the game's five areas (the last stage is area 4, stage 9), each with its two name texts and
            // the renderer whose material StageSelectBG sets (open or locked).
            Level("SelectStage", () =>
            {
                var tab = Tab(typeof(StageSelect));
                var areas = Enumerable.Range(1, 5).Select(i =>
                {
                    string area = "Parent_StageSelect/Root_StageSelect/StageSelect/Areas/Area" + i;
                    var go = Obj(area, typeof(StageSelectBG), typeof(MeshRenderer), typeof(BoxCollider));
                    Obj(area + "/Name", typeof(SpriteText));
                    Obj(area + "/Name2", typeof(SpriteText));
                    return go;
                }).ToArray();
                Get("Parent_StageSelect/Root_StageSelect/StageSelect/Areas").AddComponent<Animation>();
                tab.Set<StageSelect>(t => t.Areas = areas);
            });

            Level("SelectDungeon", () =>
            {
                MainCamera();
                var select = Obj("SelectDungeon", typeof(DungeonSelect), typeof(BoxCollider)).Set<BoxCollider>(TouchArea);
                // The page's ten dungeon slots (toggles that a touch hits), and the six difficulty marks, each with the
                // "Skel" image that SetStageInfo hides above the dungeon's difficulty.
                var slots = Enumerable.Range(1, 10).Select(i => Obj("SelectDungeon/Slots/Slot" + i, typeof(UIStateToggleBtn), typeof(BoxCollider))).ToArray();
                for (int i = 1; i <= 6; i++) Obj("SelectDungeon/Difficulty/" + i + "/Skel");
                select.Set<DungeonSelect>(d => { d.StageSlots = slots; d.Difficulty = Get("SelectDungeon/Difficulty"); });
            });

            Level("PvP", () =>
            {
                MainCamera();
                var pvp = Obj("PvP", typeof(PvP), typeof(Animation), typeof(BoxCollider)).Set<BoxCollider>(TouchArea);
                // The VS effect: its clip's end shows the battle button (PvP_Ani).
                var vs = Obj("PvP/Effect", typeof(PvP_Effect), typeof(PvP_Ani), typeof(Animation)).Set<PvP_Ani>(a => a._PvP = pvp.GetComponent<PvP>());
                Clip(vs, "VS", 1f, false, (1f, "Event_End_Ani_Effect", null));
                pvp.Set<PvP>(p => { p.Effect_VS = vs; p.Popup_Input_Prefab = Asset("Popup_Input", typeof(Popup_Input)); });   // the choice match's id
            });

            Level("PartyFriend", () =>
            {
                MainCamera();
                var slots = PartySlots("PartyFriend");
                Obj("PartyFriend", typeof(PartyFriend), typeof(Animation), typeof(BoxCollider)).Set<BoxCollider>(TouchArea)
                    .Set<PartyFriend>(f => f.PartySlots = slots);
                Obj("DynamicIconImageCaptureUser", typeof(DynamicIconImageCaptureUser))
                    .Set<DynamicIconImageCaptureUser>(d => d.RenderMaterial = new Material((Shader)null));
            });

            Level("NetworkMail", () =>
            {
                MainCamera();
                Obj("NetworkMail", typeof(NetworkMailUI));
                Obj("NetworkMail/List", typeof(UIScrollList));   // the mail rows (NetworkMailUI takes the list in its children)
            });

            Level("PlayStage", () => Battle("GameManager", typeof(StageGameManager)));
            Level("PlayPvP", () => Battle("PvPGameManager", typeof(PvPGameManager)).Set<PvPGameManager>(g =>
            {
                g._GameType = GameType.Game_Type_PvP;
                g.PvPSpawnPositions = SpawnPositions(1);
                // The countdown: its clip's end starts the fight (PvP_Counter_Ani.Event_End_Ani).
                var counter = Obj("Counter", typeof(PvP_Counter_Ani), typeof(Animation)).Set<PvP_Counter_Ani>(c => c.PvP = g);
                Clip(counter, "Count", 3f, false, (3f, "Event_End_Ani", null));
                g.Counter = counter;
                // The opponent's skill icons: a row for each class, named by the class (FindSkillIcon_PvP), with an icon for
                // each active skill, named by its number, drawn with its ready or cooling material, its cool-time image and effect.
                g.PvPSkillIcons = Classes.Select(c =>
                {
                    var row = Obj("PvPSkillIcons/" + c, typeof(PvPSkill));
                    row.GetComponent<PvPSkill>().SkillIcons = new[] { 1, 2, 3, 6, 7 }.Select(n =>
                    {
                        string path = "PvPSkillIcons/" + c + "/" + n;
                        var icon = Obj(path, typeof(SkillIcon), typeof(MeshRenderer));
                        var time = Obj(path + "/Skill_Time");
                        var effect = Obj(path + "/TimeEffect", typeof(Animation));
                        return icon.Set<SkillIcon>(i => { i._coolTimeImg = time; i._coolTimeEffect = effect; }).GetComponent<SkillIcon>();
                    }).ToList();
                    return row.GetComponent<PvPSkill>();
                }).ToArray();
            }));
            Level("Tutorial", () =>
            {
                var tutorial = Battle("TutorialManager", typeof(TutorialManager));
                // The hint box: its text, in a frame whose animation brings each hint in.
                Obj("TutorialUI/TextFrame", typeof(Animation));
                Obj("TutorialUI/TextFrame/TextBox/Text", typeof(SpriteText));
                // The party's four slots along the bottom (RefreshPartySlot lines them up from the first), the All and
                // power buttons beside them, the skill rows above the power button: each touched by its collider.
                var slots = PartySlots("TutorialUI", 90f, -420f, -270f);
                var all = Box("TutorialUI/AllButton", -20f, -270f, 90f, typeof(UIStateToggleBtn));
                var power = Box("TutorialUI/SoulShotButton", 420f, -270f, 90f, typeof(UIStateToggleBtn));
                power.Set<UIStateToggleBtn>(b => { b.scriptWithMethodToInvoke = tutorial.GetComponent<TutorialManager>(); b.methodToInvoke = "SoulShotButton"; });
                Get("SkillIcons").transform.localPosition = new Vector3(420f, -170f, 0f);
                foreach (var icon in Classes.SelectMany(c => new[] { 1, 2, 3, 6, 7 }.Select(n => Get("SkillIcons/" + c + "/" + n))))
                    icon.Set<BoxCollider>(b => b.size = new Vector3(80f, 80f, 10f))
                        .Set<UIButton>(b => { b.scriptWithMethodToInvoke = tutorial.GetComponent<TutorialManager>(); b.methodToInvoke = "SelectSkill" + icon.name; });
                // The markers that the heroes walk to, on the field between the heroes' spawn points and the monsters'.
                var markers = new[] { (-60f, 40f), (-120f, -60f), (60f, -10f) }.Select((p, i) => Box("Location" + i, p.Item1, p.Item2, 100f)).ToArray();
                // The five monsters that the steps bring in one by one (CreateMonster places them), waiting beyond the field.
                var monsters = Enumerable.Range(0, 5).Select(i =>
                {
                    var m = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Monsters/Goblin"));
                    m.name = "Goblin" + i;
                    m.transform.localPosition = new Vector3(1500f + 200f * i, 0f, 0f);
                    return m.Set<UnitMonster>(u =>
                    {
                        u.Name = "Goblin"; u.Level = 1; u.Grade = Monster.GradeType.Normal; u.Role = RoleType.Tanker; u.AttType = AttackType.Sword;
                        u.ObjectType = UOBJ_Type.Monster;
                        u.MaxHP = u.BasicHP = u.HP = 150f; u.DR = u.BasicDR = 2; u.DMG = u.BasicDMG = 12;
                        u.Insight = 500f; u.AttRange = 60f; u.DamageRange = 40f; u.AttTime = 1.2f; u.MoveSpd = 80f;
                    }).GetComponent<UnitMonster>();
                }).ToList();
                tutorial.Set<TutorialManager>(t =>
                {
                    t._GameType = GameType.Game_Type_Tutorial;
                    t.m_TextBox = Get("TutorialUI/TextFrame/TextBox");
                    t.PartySlots = slots;
                    t.AllButton = all.GetComponent<UIStateToggleBtn>();
                    t.SoulShotBtn = power.GetComponent<UIStateToggleBtn>();
                    t.SkillIcons = t.SkillIcons.OrderBy(r => r.name, StringComparer.Ordinal).ToArray();   // as the scene lists them: [4] the Knight's, [6] the Saint's
                    t.m_Location = markers;
                    t.Monsters = monsters;
                });
            });

            Level("Opening", () =>
            {
                MainCamera().gameObject.AddComponent<Animation>();   // its shake (CameraAni01)
                Obj("Opening", typeof(OpeningManager), typeof(Animation));
                Obj("Opening/Event", typeof(OpeningAniEvent), typeof(Animation));
                Obj("Opening/dragon", typeof(dragon), typeof(Animation));
            });

            // The prefabs that the screens load by path, with the parts that their code looks up.
            // A tip page (SettingUI.TipInit): a list item with its heading and its text, in that order.
            Prefab("UI/Tip/Tip", () =>
            {
                var tip = new GameObject("Tip", typeof(UIListItemContainer));
                Part(tip, "Head", typeof(SpriteText));
                Part(tip, "Text", typeof(SpriteText));
                return tip;
            });

            // A mail row (NetworkMailUI.InitMailScroll): its parts in the order that the code indexes them, 1 the frame
            // (a touch selects the mail), 2 the delete button, 3 the new mark, 4 the name, 5 the date, 6 the count.
            Prefab("UI/Mail/Mail", () =>
            {
                var mail = new GameObject("Mail", typeof(UIListItemContainer));
                Part(mail, "Frame", typeof(UIButton));
                Part(mail, "DelButton", typeof(UIButton));
                Part(mail, "NewMark", typeof(PackedSprite));
                Part(mail, "Name", typeof(SpriteText));
                Part(mail, "Date", typeof(SpriteText));
                Part(mail, "Count", typeof(SpriteText));
                return mail;
            });

            Level("Ending", () =>
            {
                MainCamera();
                Obj("Ending", typeof(EndingManager), typeof(Animation));
            });

            // The battle's units: the heroes by class (a friend's hero in the party, under Friends/ as
            // CharacterManager.GetUnitFriendInstance loads it, made as the player's own), the monsters by the Monster table's Type.
            foreach (var folder in new[] { "Characters", "Friends" })
                foreach (var name in Classes)
                    Prefab(folder + "/Game/" + name, () => UnitPrefab(name, typeof(UnitCharacter), name == "Archer" || name == "Hunter", true));
            // The opponent's heroes in PvP (CharacterManager.GetUnitUserInstance).
            foreach (var name in Classes)
                Prefab("Users/Game/" + name, () => UnitPrefab(name, typeof(UnitPvP), name == "Archer" || name == "Hunter", true));
            foreach (var (type, shoots) in Monsters)
                Prefab("Monsters/" + type, () => UnitPrefab(type, typeof(UnitMonster), shoots, false));
            // The drops (DropItemInfo's Prefab column): picked up by a hero within MinCollisionDistance.
            foreach (var drop in new[] { "Gold", "Potion", "Cooltime", "Box", "Key" })
                Prefab("DropItems/" + drop, () =>
                {
                    var go = new GameObject(drop, typeof(DropItem), typeof(MeshRenderer), typeof(BoxCollider));
                    go.GetComponent<DropItem>().MinCollisionDistance = 60;
                    go.GetComponent<BoxCollider>().size = new Vector3(60f, 60f, 10f);
                    return go;
                });
        }

        // The monster types (the Monster table's Type column) and whether they shoot (AttType Shoot).
        static readonly (string type, bool shoots)[] Monsters =
        {
            ("Goblin", false), ("Goblin_Archer", true), ("Dark_Mage", false), ("Orc", false), ("Orc_King", false),
        };

        // A unit's clips on its root, where its Unit, AnimationEvent and SkillEvent are: name, length in seconds, whether
        // it loops, and the events that the code waits for, at their times. A hit lands halfway through the attack
        // (a shooter's bullet leaves then); the ends of attacks, casts, skills, deaths and the select pose hand the
        // unit on. Heroes cast (ani_skill_casting) before their skill clips; monsters have a casting clip for each skill.
        static IEnumerable<(string name, float length, bool loop, (float time, string function, object parameter)[] events)> UnitClips(bool shoots, bool hero)
        {
            (float, string, object) E(float time, string function, object parameter = null) => (time, function, parameter);
            yield return ("ani_idle", 1f, true, new (float, string, object)[0]);
            yield return ("ani_move", 0.6f, true, new[] { E(0f, "Event_Move_Start") });
            yield return ("ani_attack", 0.6f, false, new[] { E(0f, "Event_Attack_Start"), shoots ? E(0.3f, "Event_Attack_Bullet", 0) : E(0.3f, "Event_Attack"), E(0.6f, "Event_Attack_End") });
            yield return ("ani_damage_blending", 0.3f, false, new[] { E(0f, "Event_Damage_Blending_Start"), E(0.3f, "Event_Damage_Blending_End") });
            yield return ("ani_die", 1f, false, new[] { E(0f, "Event_Die_Start"), E(1f, "Event_Die_End") });
            yield return ("ani_standup", 0.6f, false, new[] { E(0.6f, "Event_StandUp_End") });
            yield return ("ani_select", 0.5f, false, new[] { E(0f, "Event_Select_Start"), E(0.5f, "Event_Select_End") });
            if (hero) yield return ("ani_skill_casting", 0.8f, false, new[] { E(0f, "Event_Skill_Casting_Start"), E(0.8f, "Event_Skill_Casting_End") });
            for (int lv = 1; lv <= 5; lv++)
            {
                if (!hero) yield return ("ani_skill_lv" + lv + "_casting", 0.8f, false, new[] { E(0f, "Event_MonsterSkill_Casting_Start"), E(0.8f, "Event_MonsterSkill_Casting_End") });
                yield return ("ani_skill_lv" + lv, 1f, false, new[] { E(0.1f, "Event_Skill_Start"), E(0.5f, "Event_Skill_Execute"), E(1f, "Event_Skill_End", 0) });
                yield return ("ani_skill_lv" + lv + "_end", 0.4f, false, new[] { E(0.4f, "ChangeStateToIdle") });
            }
        }

        // A unit: its script, AnimationEvent, SkillEvent, the clips above and its touch box (a figure of 80x120 standing
        // on its position) on the root; the model (Costume, its animation and skinned mesh) with the dummies where hits
        // land and shots leave; its bullets and its damage numbers.
        static GameObject UnitPrefab(string name, Type script, bool shoots, bool hero)
        {
            var root = new GameObject(name, script, typeof(AnimationEvent), typeof(SkillEvent), typeof(Animation), typeof(BoxCollider));
            foreach (var (clip, length, loop, events) in UnitClips(shoots, hero)) Clip(root, clip, length, loop, events);
            var box = root.GetComponent<BoxCollider>();
            box.size = new Vector3(80f, 120f, 10f);
            box.center = new Vector3(0f, 60f, 0f);
            var model = Part(root, "Model", typeof(Costume), typeof(Animation), typeof(SkinnedMeshRenderer));
            model.GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
            model.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = new Texture2D(1, 1) };
            var effect = Part(root, "Dummy_effect");
            effect.transform.localPosition = new Vector3(0f, 60f, 0f);
            var shoot = Part(root, "Dummy_shoot");
            shoot.transform.localPosition = new Vector3(30f, 70f, 0f);
            model.GetComponent<Costume>().Dummies = new List<Transform> { effect.transform, shoot.transform };
            var unit = root.GetComponent<Unit>();
            // Its shot (index 0) and its skills' shots (skill number + 1).
            unit.BulletPrefab = Enumerable.Repeat(Asset("Bullet", typeof(Bullet)).Set<Bullet>(b => b.MoveSpd = 600f), 8).ToArray();
            unit.DamageNormalPrefab = unit.DamageSoulShotPrefab = unit.DamageCriticalPrefab = DamageFont("Damage");
            unit.DamagePoisonDotPrefab = unit.DamageBleedDotPrefab = unit.DamageFlameDotPrefab = DamageFont("Damage_Dot");
            return root;
        }

        // A damage number: DrawDamage, and its first child with the text and the pop-up animation.
        static GameObject DamageFont(string name) => Asset(name, () =>
        {
            var root = new GameObject(name, typeof(DrawDamage));
            Part(root, "Number", typeof(SpriteText), typeof(Animation));
            return root;
        });

        // A menu tab: its script on "Parent_<X>/Root_<X>/<X>" (X the script's name), with its animation and its touch area.
        static GameObject Tab(Type script) =>
            Obj("Parent_" + script.Name + "/Root_" + script.Name + "/" + script.Name, script, typeof(Animation), typeof(BoxCollider)).Set<BoxCollider>(TouchArea);

        // An item slot of this kind at this point, touched by its collider, with the clips of its buttons and sockets.
        static GameObject Slot(string path, Slot_Type type, float x, float y, params Type[] more)
        {
            var go = Obj(path, new[] { typeof(ItemSlot), typeof(BoxCollider), typeof(Animation) }.Concat(more).ToArray()).Set<ItemSlot>(s => s._SlotType = type);
            go.transform.localPosition = new Vector3(x, y, 0f);
            Clip(go, "ani_open_soket", 0.3f, false, (0.3f, "Evnet_End_OpenSocketAni", null));
            Clip(go, "ani_close_soket", 0.3f, false, (0.3f, "Event_End_CloseSocketAni", null));
            return ButtonClips(go, "Evnet");
        }

        // A slot's clips that open and close its buttons: each one's end hands the buttons on (the open one's event
        // spelt as the slot's script spells it).
        static GameObject ButtonClips(GameObject slot, string open)
        {
            Clip(slot, "ani_open_button", 0.3f, false, (0.3f, open + "_End_OpenButtonAni", null));
            Clip(slot, "ani_close_button", 0.3f, false, (0.3f, "Event_End_CloseButtonAni", null));
            return slot;
        }

        // A battle scene: its manager (a GameManager) with the party's spawn points, the roots found by tag,
        // the drag lines and the scene's sound effects.
        static GameObject Battle(string name, Type manager)
        {
            MainCamera();
            Obj("Root - Game").Tag("Root - Game");
            Obj("Root - Effect").Tag("Root - Effect");
            Obj("DragLineManager", typeof(DragLineManager));
            Obj("PlaySFXManager", typeof(PlaySFXManager));
            // The skill icons: a row for each class, named by the class (FindSkillIcon), with a button for each active
            // skill, named by its number (the SelectSkill1/2/3/6/7 buttons), drawn with its ready or cooling material,
            // with its cool-time image and its ready effect.
            var icons = Classes.Select(c =>
            {
                var row = Obj("SkillIcons/" + c, typeof(CharacterSkill));
                row.GetComponent<CharacterSkill>().SkillIcons = new[] { 1, 2, 3, 6, 7 }.Select(n =>
                {
                    string path = "SkillIcons/" + c + "/" + n;
                    var icon = Obj(path, typeof(UIButton), typeof(SkillIcon), typeof(MeshRenderer), typeof(BoxCollider));
                    var time = Obj(path + "/Skill_Time");
                    var effect = Obj(path + "/TimeEffect", typeof(Animation));
                    icon.Set<SkillIcon>(i => { i.SkillNum = n; i._coolTimeImg = time; i._coolTimeEffect = effect; });
                    return icon.GetComponent<UIButton>();
                }).ToList();
                return row.GetComponent<CharacterSkill>();
            }).ToArray();
            // The result screen: its gold panels come in by clips whose ends hand the counting on (Result_Ani).
            var result = Obj("Result", typeof(Result));
            var get = Obj("Result/Item_Base_Get", typeof(Result_Ani), typeof(Animation));
            Clip(get, "Result_Get_Start", 0.5f, false, (0.5f, "Event_End_Ani_GetIn", null));
            var bonus = Obj("Result/Item_Base_Bonus", typeof(Result_Ani), typeof(Animation));
            Clip(bonus, "Result_Bonus_Start", 0.5f, false, (0.5f, "Event_End_Ani_BonusIn", null));
            foreach (var panel in new[] { get, bonus }) panel.Set<Result_Ani>(a => a._Result = result.GetComponent<Result>());
            // The box's opening effect: its clip shows the reward (BoxOpen_Ani), then ends the effect.
            var open = Obj("Result/BoxOpen_Effect", typeof(Box_Open_Effect), typeof(BoxOpen_Ani), typeof(Animation)).Set<BoxOpen_Ani>(a => a._Result = result.GetComponent<Result>());
            Clip(open, "Box_Open", 1f, false, (0.6f, "Event_Inven_Box_Open", null), (1f, "Event_Inven_End_Ani_Effect", null));
            result.Set<Result>(r => { r.Item_Base_Get = get; r.Item_Base_Bonus = bonus; r.BoxOpen_Effect = open; });
            Obj("GameOver", typeof(GameOver));
            Obj("Pause", typeof(Pause));
            return Obj(name, manager, typeof(BoxCollider)).Set<BoxCollider>(TouchArea).Set<GameManager>(g =>
            {
                g.CharacterSpawnPositions = SpawnPositions(-1);
                g.SkillIcons = icons;
                g.Result = result.GetComponent<Result>();
                g.GameOver = Get("GameOver").GetComponent<GameOver>();
                g.Pause = Get("Pause").GetComponent<Pause>();
            });
        }

        // The party's four slots under "<parent>/PartySlot", each with the children that PartySlot looks up and the
        // collider that a touch hits (a square of that side at that spot).
        static GameObject[] PartySlots(string parent, float side = 1f, float x = 0f, float y = 0f) =>
            Enumerable.Range(1, 4).Select(i =>
            {
                string slot = parent + "/PartySlot/PartySlot" + i;
                var s = Box(slot, x, y, side, typeof(PartySlot)).Set<PartySlot>(p => p.EnabledScale = p.DisabledScale = Vector3.one);
                foreach (var child in new[] { "Back", "Icon", "Icon Gray", "Live Photo" }) Obj(slot + "/" + child);
                return s;
            }).ToArray();

        // An object at this point with a square collider of this side (and these components) that touches hit.
        static GameObject Box(string path, float x, float y, float side, params Type[] components)
        {
            var go = Obj(path, components.Append(typeof(BoxCollider)).ToArray()).Set<BoxCollider>(b => b.size = new Vector3(side, side, 10f));
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        // A clip of the object's animation, as its clip asset holds it: its length in seconds, whether it loops, and the
        // events that it sends at their times.
        static void Clip(GameObject go, string name, float length, bool loop, params (float time, string function, object parameter)[] events)
        {
            var clip = new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
            foreach (var (time, function, parameter) in events) clip.AddEvent(time, function, parameter);
            go.animation.AddClip(clip, name);
        }

        // Four spawn points in a column, on the left (side -1) or the right (side 1) half of the field, about the middle
        // of the band where monsters spawn (from the screen's bottom up to LimitPosMaxY), so that a monster that stays
        // at its spawn point (a shooter walks no nearer) is within a hero's sight (Insight); and a melee monster's reach
        // (its AttRange and the hero's DamageRange, up to 120) inside the field's edge (LimitPosMinX, 380 from the middle),
        // so that one that takes a slot beside a hero stands where the heroes look for monsters.
        static Vector3[] SpawnPositions(int side) =>
            Enumerable.Range(0, 4).Select(i => new Vector3(side * (200f + 50f * (i % 2)), 60f - 80f * i, 0f)).ToArray();

        // The area of a script that raycasts its own collider for touches: the whole screen.
        static void TouchArea(BoxCollider c) => c.size = new Vector3(Screen.width, Screen.height, 10f);

        // The UI camera: orthographic, one world unit a screen pixel, looking at the scene from the front.
        static Camera MainCamera()
        {
            var go = Obj("Main Camera", typeof(Camera)).Tag("MainCamera");
            go.transform.localPosition = new Vector3(0f, 0f, -1000f);
            var c = go.GetComponent<Camera>();
            c.orthographic = true;
            c.orthographicSize = Screen.height / 2f;
            c.nearClipPlane = 0.3f;
            return c;
        }

        // ---------- the table's helpers ----------

        static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();   // objects of the level being built, by path

        static void Level(string name, Action build) => Player.Levels[name] = () => { made.Clear(); build(); };

        // The object at path "a/b/c" (made if it is not there yet, missing parents as plain objects) with these
        // components. Each game script gets its tables (the engine gives its other fields what a scene file holds
        // for a field the inspector left alone).
        static GameObject Obj(string path, params Type[] components)
        {
            var go = Get(path);
            if (go == null)
            {
                int cut = path.LastIndexOf('/');
                go = new GameObject(path.Substring(cut + 1));
                if (cut >= 0) go.transform.parent = Obj(path.Substring(0, cut)).transform;
                made[path] = go;
            }
            Add(go, components);
            return go;
        }

        // Adds these scripts (unless RequireComponent added one already), each given its tables.
        static void Add(GameObject go, Type[] components)
        {
            foreach (var t in components) Tables(go.GetComponent(t) ?? go.AddComponent(t));
        }

        static void Prefab(string path, Func<GameObject> build) => Player.Prefabs[path] = build;

        // The prefab that inspector fields link by this name: made once, with these scripts on its root (every
        // other part of it a blank), and kept for the whole run as an asset is.
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static GameObject Asset(string name, params Type[] components) => Asset(name, () =>
        {
            var root = new GameObject(name);
            Add(root, components);
            return root;
        });

        // The prefab of that name, made by build once and kept as an asset is.
        static GameObject Asset(string name, Func<GameObject> build)
        {
            if (!assets.TryGetValue(name, out var go) || !go)
                assets[name] = go = Player.BuildPrefab(build);
            return go;
        }

        // The cash purchase popup that the currency bar opens: its script on the child "Popup_IAP", the name that
        // RalratiaADListener hands the store's answers to.
        static GameObject PopupIAP() => Asset("Popup_IAP_Prefab", () =>
        {
            var root = new GameObject("Popup_IAP_Prefab");
            Part(root, "Popup_IAP", typeof(Popup_IAP));
            return root;
        });

        // An enchant popup (its script on the root, its other parts blanks) with the effect that its roll plays: the effect's
        // clip ends by handing the popup on (Enchant_Effect.Event_Enchant_End).
        static GameObject EnchantPopup(string name, Type popup) => Asset(name, () =>
        {
            var root = new GameObject(name);
            Add(root, new[] { popup });
            var effect = Part(root, "Effect", typeof(Enchant_Effect), typeof(Box_Open_Effect), typeof(Animation));
            Clip(effect, "Enchant", 1f, false, (1f, "Event_Enchant_End", null));
            var end = effect.GetComponent<Enchant_Effect>();
            if (root.GetComponent(popup) is Popup_Enchant p) (end.Popup = p).Effect = effect;
            else (end.PatyPopup = root.GetComponent<Popup_PartySkill_Enchant>()).Effect = effect;
            return root;
        });

        // A prefab's child object of that name with these components.
        static GameObject Part(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            Add(go, components);
            return go;
        }

        static GameObject Get(string path) => made.TryGetValue(path, out var go) ? go : null;

        static GameObject Set<T>(this GameObject go, Action<T> set) where T : Component
        {
            set(go.GetComponent<T>());
            return go;
        }

        static GameObject Tag(this GameObject go, string tag)
        {
            go.tag = tag;
            return go;
        }

        // Each null TextAsset field of a game script (all of them public) gets its table: Resources/<field name minus
        // "Asset">, or the name in TableNames. A table that is not there leaves the field null.
        static void Tables(Component c)
        {
            if (c == null || c.GetType().Assembly != typeof(Settings).Assembly) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(TextAsset) && f.GetValue(c) == null))
            {
                if (!TableNames.TryGetValue(c.GetType().Name + "." + f.Name, out var table))
                    table = f.Name.EndsWith("Asset") ? f.Name.Substring(0, f.Name.Length - "Asset".Length) : f.Name;
                f.SetValue(c, Resources.Load(table) as TextAsset);
            }
        }
    }
}
