/*
 * Builds the two scenes the game loads by name. Register hands Host one builder per scene name.
 * Each builder empties the shared path map `made`, makes objects by slash path through Obj, and
 * puts scripts on them through Add, which first runs the builder's setter and then
 * Placeholders.Fill, so anything the setter gives is kept and only what is still null gets a
 * placeholder. Per-business data lives in parallel arrays indexed 0 to 9 in Codes order. Scripts
 * that hold references to others (money, mainGen, gens, unlocks) are built after the scripts they
 * point to, so those references already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

/// <summary>
/// The scenes the code names, built as their scene files would hold them: the objects the scripts find
/// by name or path, each script on the object the code expects, and the values set in the Inspector.
/// Art and UI are blank placeholders (see Placeholders); a builder sets what carries game values or
/// whose array length the code relies on.
/// </summary>
public static class Scenes
{
	// The world's name; the extra businesses (BusinessManagerScript) open only in "Bitcoin".
	public const string World = "Bitcoin";
	/// <summary>
	/// Index i is one business in every parallel table below. The codes also name the objects under
	/// "Generators/LandScape" and "Unlocks", and the targets of upgrades.
	/// </summary>
	public static readonly string[] Codes = { "Restaurant", "Delivery", "Sake", "GreenTea", "Cart", "ChefSchool", "SalmonFarm", "FishingBoat", "FishMarket", "Franchise" };
	/// <summary>
	/// Display names in Codes order, used for the milestone messages.
	/// </summary>
	public static readonly string[] Names = { "Sushi Restaurant", "Sushi Home Delivery", "Sake", "Green Tea", "Sushi Cart", "Sushi Chef School", "Salmon Farm", "Deep Sea Fishing", "Fish Market", "Sushi Franchise" };
	/// <summary>
	/// Passed as AmountUpgrade. After the first step (4 × 15 = 60), each price is 12 times the one
	/// before, e.g. 60 × 12 = 720.
	/// </summary>
	static readonly double[] Prices = { 4, 60, 720, 8640, 103680, 1244160, 14929920, 179159040, 2149908480, 25798901760 };
	static readonly double[] Growth = { 0.07, 0.15, 0.14, 0.13, 0.12, 0.11, 0.10, 0.09, 0.08, 0.07 };
	/// <summary>
	/// Passed as Amount; the Restaurant row is Amount 1, AmountUpgrade 4, percentIncrease 0.07 and
	/// tempTime 0.6.
	/// </summary>
	static readonly double[] Earnings = { 1, 60, 540, 4320, 51840, 622080, 7464960, 89579520, 1074954240, 29668737024 };
	static readonly float[] Seconds = { 0.6f, 3, 6, 12, 24, 96, 384, 1536, 6144, 36864 };
	/// <summary>
	/// Ten prices and ten names, one per business by index.
	/// </summary>
	static readonly double[] ManagerPrices = { 1e3, 1.5e4, 1e5, 5e5, 1.2e6, 1e7, 1.11e8, 5.55e8, 1e10, 1e11 };
	static readonly string[] ManagerNames = { "Hiroshi", "Aiko", "Kenji", "Sakura", "Takeshi", "Yumi", "Daichi", "Emiko", "Haruto", "Mei" };
	/// <summary>
	/// Twelve milestone levels, which the unlock builders split at 400: six speed levels (25 to
	/// 400) and six profit levels (500 to 1000).
	/// </summary>
	static readonly int[] Milestones = { 25, 50, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000 };

	/// <summary>
	/// Maps a full path to its object for the scene being built. Obj needs it to be non-null, so
	/// each builder assigns a new map before making any object.
	/// </summary>
	static Dictionary<string, GameObject> made;

	/// <summary>
	/// Program.Start calls this before it loads "SplashScreen", so both builders are registered by
	/// the time Host asks for them.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("SplashScreen", Splash);
		Host.RegisterScene("MainScene", MainScene);
	}

	// The object at a path of the scene being built, made with its parents on first use.
	static GameObject Obj(string path)
	{
		// A repeated path returns the same object, which is how several scripts end up sharing
		// "TimeTracker" or "GameTimer".
		if (made.TryGetValue(path, out GameObject go)) return go;
		// For "Generators/LandScape/Restaurant", cut falls before "Restaurant", and
		// Obj("Generators/LandScape") makes or reuses the parents recursively.
		int cut = path.LastIndexOf('/');
		go = new GameObject(path.Substring(cut + 1));
		// A path with no '/' gives cut -1, so the whole path becomes the name and the object stays
		// at the root.
		if (cut > 0) go.transform.SetParent(Obj(path.Substring(0, cut)).transform, false);
		return made[path] = go;
	}

	/// <summary>
	/// The setter runs before Fill, so values it sets are not null and Fill leaves them alone.
	/// Arrays of art or UI types are the exception: each null entry still gets its own placeholder,
	/// so GameObject[14] comes out holding 14 blank objects.
	/// </summary>
	static T Add<T>(string path, Action<T> set = null) where T : MonoBehaviour
	{
		T script = Obj(path).AddComponent<T>();
		if (set != null) set(script);
		Placeholders.Fill(script);
		return script;
	}

	/// <summary>
	/// Returns f(0) to f(n-1), in that order.
	/// </summary>
	static T[] Many<T>(int n, Func<int, T> f) { return Enumerable.Range(0, n).Select(f).ToArray(); }

	static void Splash()
	{
		made = new Dictionary<string, GameObject>();
		// SplashScript goes on by itself after the delay. Sign-in starts with the splash (OnStartTime) and
		// asks "Main Camera" to go on 3 s after it ends, so the splash stays longer than that.
		Add<SplashScript>("Main Camera", s => { s.OnGotoScene = "MainScene"; s.delaySceneLoad = 4; });
		// These four scripts share the single "TimeTracker" object, because Obj returns the cached
		// one.
		Add<SignInOnClick>("TimeTracker", s => { s.OnStartTime = true; s.TimeToLoginAgain = 0.2f; });
		Add<TimeTrackerScript>("TimeTracker");
		Add<FirebaseDataBaseScript>("TimeTracker");
		Add<AdStatsTracker>("TimeTracker");
		Add<FpQualitySettings>("QualitySettings");
		// The AudioSource is put on first, so it is already on the object when AudioManager is
		// added and filled.
		Obj("AudioManager").AddComponent<AudioSource>();
		Add<AudioManager>("AudioManager");
	}

	static void MainScene()
	{
		made = new Dictionary<string, GameObject>();
		// Ten sprites named after the codes. upgradeIcons appends "AllIcon", giving eleven, which
		// matches the rounds of eleven cash upgrades where index 10 is "All".
		Sprite[] icons = Many(10, i => new Sprite { name = Codes[i] + "Icon" });
		Sprite[] upgradeIcons = icons.Concat(new[] { new Sprite { name = "AllIcon" } }).ToArray();

		// Built first, since most later scripts are handed this reference.
		MoneyManager money = Add<MoneyManager>("Managers/MoneyManager", s => s.worldName = World);
		MainGeneratorScript mainGen = Add<MainGeneratorScript>("Generators", s => { s.genNames_Code = Codes; s.genNamesString = Names; s.genIcons = icons; });
		// Only the first business is open at the start.
		GeneratorScript[] gens = Many(10, i => Add<GeneratorScript>("Generators/LandScape/" + Codes[i], s =>
		{
			s.Amount = Earnings[i]; s.AmountUpgrade = Prices[i]; s.percentIncrease = Growth[i]; s.tempTime = Seconds[i]; s.levelItem = i == 0 ? 1 : 0;
		}));
		Add<ManagerBtnScript>("Managers/HireManager", s => { s.AmountManager = ManagerPrices; s.nameManagerString = ManagerNames; });

		// GameTimer joins in the first game scene (it needs "Generators") and keeps itself across loads.
		Obj("GameTimer").AddComponent<AudioSource>();
		Add<TimerSingleton>("GameTimer", s => s.ActiveScene = "MainScene");
		Add<AdController>("GameTimer");
		// Eight null entries, so Fill gives each one a placeholder clip named audioFiles[0] to
		// audioFiles[7].
		Add<AudioFiles>("GameTimer", s => s.audioFiles = new AudioClip[8]);
		Add<IAP_Script>("GameTimer", s =>
		{
			// Eight product IDs but six gold amounts; the first six IDs line up with goldPacks by
			// index.
			s.productIDs = new[] { "gold_20", "gold_60", "gold_150", "gold_400", "gold_1000", "gold_2500", "special_offer", "starter_pack" };
			s.goldPacks = new[] { 20, 60, 150, 400, 1000, 2500 };
		});

		Add<TutorialManager>("Managers/TutorialManager", s =>
		{
			// Each tutorial array has fourteen entries, and tutorialName follows the same order as
			// the messages.
			s.tutorialStats = new bool[14];
			s.tutorialObj = new GameObject[14]; s.tutorialObjPort = new GameObject[14];
			s.textLandScape = new TextMeshProUGUI[14]; s.textPortrait = new TextMeshProUGUI[14];
			s.tutorialTextMessage = new[] {
				"Tap the Sushi Restaurant to serve your first sushi!", "Tap the buy button to add another level.", "Tap the business again to collect.",
				"Open the menu to find the shop.", "These are your Grand Masters: claim them to boost every profit.", "Managers run a business for you.",
				"A manager keeps serving while you are away.", "Hire managers early: they work offline too.", "Tap the multiplier to buy x10, x100 or the MAX you can afford.",
				"Tap the TV to boost your profits.", "Watch an ad to double your profits for a while.", "Your profits are boosted! Visit the store for more.",
				"Upgrades multiply your profits. Open the upgrade tab.", "An upgrade is ready to buy!" };
			s.tutorialName = new[] { "TapFirst", "BuyLevel", "Collect", "OpenMenu", "GrandMasters", "Managers", "ManagersOffline", "ManagersEarly",
				"Multiplier", "OpenBoost", "WatchBoost", "Boosted", "Upgrades", "UpgradeReady" };
			s.IntroMessage = new[] { "Welcome, future sushi tycoon!", "Start with one little restaurant and grow an empire.", "Let's make some money!" };
			s.HideButtonsLand = new GameObject[9]; s.HideButtonsPort = new GameObject[9];
		});
		// 4 × 3600 = 14400 seconds. GameManager below gets this TimeManager as its adLimiter.
		TimeManager timeManager = Add<TimeManager>("TimeManager", s => { s.MoneyManagerObj = money; s.mainGen = mainGen; s.adMultiplierTimer = 4 * 3600; });
		Add<GameManager>("Managers/GameManager", s =>
		{
			s.MoneyManagerObj = money; s.adLimiter = timeManager;
			// Fixed lengths (15, 3, 3, 6); Fill turns every null entry into a blank object.
			s.GameScreens = new GameObject[15]; s.GameScreensPort = new GameObject[15];
			s.UpgradeScreen = new GameObject[3]; s.UpgradeScreenPort = new GameObject[3];
			s.upBtn = new GameObject[3]; s.upBtnPort = new GameObject[3];
			s.menucircle = new GameObject[6]; s.menucirclePort = new GameObject[6];
			s.UpgradebtnActive = Color.white; s.UpgradebtnDeactive = Color.black;
		});
		Add<AdManagerScript>("Managers/AdManager");
		Add<NetWorkCheck>("Options");
		Obj("Options").AddComponent<AudioSource>();
		Add<SettingScript>("Options", s => s.GplayRateMeLink = "market://details?id=com.example.idle");
		Obj("Music").AddComponent<AudioSource>();
		Add<MusicManager>("Music");
		Add<SceneLoading>("SceneLoading");
		Add<AvatarOption>("Managers/Avatar");
		Add<UnityAnalyticsTracker>("Managers/Analytics");
		Add<TapTrackScript>("Managers/Analytics");
		Add<FpNotificationSCript>("Managers/Notifications", s =>
		{
			s.ShowPopupNotificationMessage = new[] { "Your restaurants are full of cash!", "Your managers earned a fortune overnight.", "Your profit boost has ended.",
				"Come back and grow your empire!", "The sushi world misses you!", "Boost your profits again!", "The starter pack ends in 3 hours!",
				"The starter pack ends tomorrow!", "Your Sensei is back from the journey.", "A new journey awaits your Sensei." };
			s.ScheduleNotificationTime = new float[] { 7200, 28800, 0, 86400, 172800, 0, 0, 0, 0, 86400 };
		});

		// Cash upgrades: the master list's names in rounds of eleven, one per business then all profits.
		double[] roundCosts = { 2.5e5, 5e5, 1e6, 5e6, 1e7, 2.5e7, 5e7, 2.5e8, 5e8, 1e9, 1e10 };
		// No setter, so its fields hold only their own initial values or what Fill gave them. The
		// investor arrays below take their length from its AngelUpgradeName.
		UpgradeMasterScript master = Add<UpgradeMasterScript>("Upgrades");
		Add<UpGradeScript>("Upgrades/CashUpgradeManager", s =>
		{
			s.upgradeMasterList = master; s.MoneyManagerObj = money; s.mainGen = mainGen; s.btnIcon = upgradeIcons;
			// Four rounds of eleven. i % 11 picks the business, with 10 meaning "All": i = 21
			// gives "All", and i = 23 gives Codes[1], "Delivery".
			s.nameString = Many(44, i => i % 11 < 10 ? Codes[i % 11] : "All");
			// Each round costs 1e6 times the one before: i = 12 gives 5e5 × 1e6 = 5e11, and i = 43
			// gives 1e10 × 1e18 = 1e28.
			s.upgradeCost = Many(44, i => roundCosts[i % 11] * Math.Pow(1e6, i / 11));
			s.numProfit_1 = Many(44, i => 3f);
			// These 44 entries stay null, because Fill only fills the entries of arrays whose
			// elements are art or UI types.
			s.nameUpgradeString_2 = new string[44];
			s.CashUpgradeObject = new GameObject[44]; s.CashUpgradeObjectPort = new GameObject[44];
		});
		// Investor upgrades: what each name of the master list is about.
		string[] angelNames = master.AngelUpgradeName;
		// angelNames comes from the master script, so every array here has its length; if Fill
		// gave that field an empty array, all of them are empty.
		Add<AngelUpGradeScript>("Upgrades/AngelUpgradeManager", s =>
		{
			s.upgradeMasterList = master; s.MoneyManagerObj = money; s.mainGen = mainGen; s.btnIcon = upgradeIcons;
			s.nameString = Many(angelNames.Length, i => AngelTarget(angelNames[i]));
			// An "Investor" entry gets 2 + i (index 5 gives 7), a "_Level" target gets 25, and any
			// other target gets 3.
			s.numProfit = Many(angelNames.Length, i => s.nameString[i] == "Investor" ? 2.0 + i : s.nameString[i].EndsWith("_Level") ? 25 : 3);
			// Math.Round rounds halves to even: i = 0 gives 10, i = 2 gives 62.5 → 62, and i = 3
			// gives 156.25 → 156.
			s.upgradeCost = Many(angelNames.Length, i => Math.Round(10 * Math.Pow(2.5, i)));
			s.AngelUpgradeObject = new GameObject[angelNames.Length]; s.AngelUpgradeObjectPort = new GameObject[angelNames.Length];
		});
		GoldUpGradeScript gold = Add<GoldUpGradeScript>("Upgrades/GoldUpgradeManager", s =>
		{
			s.MoneyManagerObj = money;
			// Seven parallel entries: index 0 is "Profit x2", with name "multiplier", value 2 and
			// cost 50.
			s.nameString = new[] { "multiplier", "multiplier", "TimeWarp", "TimeWarp", "TimeWarp", "OnShowQuickBuyUpgrades", "OnShowEzBuyUpgrades" };
			s.numProfit = new double[] { 2, 3, 0, 1, 2, 0, 0 };
			s.upgradeCost = new double[] { 50, 150, 10, 25, 40, 20, 20 };
			s.nameUpgradeString = new[] { "Profit x2", "Profit x3", "1 Day Time-Warp", "7 Days Time-Warp", "14 Days Time-Warp", "Buy All", "EZ Buy" };
			s.nameUpgradeStringDiscript = new[] { "Every profit x2 for good.", "Every profit x3 for good.", "A day of earnings at once.", "A week of earnings at once.",
				"Two weeks of earnings at once.", "A button that buys every cash upgrade you can afford.", "A button that buys the cheapest cash upgrade." };
			s.GoldUpgradeObject = new GameObject[7]; s.GoldUpgradeObjectPort = new GameObject[7];
		});
		Add<QuickBuyManager>("Upgrades/QuickBuy", s => s.mainMoney = money);
		Add<EzBuyUpgradeScript>("Upgrades/EzBuy", s => s.mainMoney = money);
		Add<UpgradeCalutulator>("Upgrades/Calculator", s => s.moneyHandler = money);

		// Milestones: every business doubles its speed up to level 400, then trebles its profit.
		UnlockMasterScripts titles = Add<UnlockMasterScripts>("Unlocks");
		// One unlock script per business; num_generator ties each one to its business by index.
		UnlockSript[] unlocks = Many(10, g => Add<UnlockSript>("Unlocks/" + Codes[g], s =>
		{
			s.masterScript = titles; s.moneymanager = money; s.mainGen = mainGen; s.num_generator = g;
			s.numLevels = Milestones;
			s.numLevelDoubleSpeed = Milestones.Where(l => l <= 400).ToArray();
			s.LevelProfitMultiplier = Milestones.Where(l => l > 400).ToArray();
			// One 3.0 multiplier for each of the six profit levels, each applied to this
			// business's code.
			s.numProfitMultiplierAdd = s.LevelProfitMultiplier.Select(l => 3.0).ToArray();
			s.nameProfitToGive = s.LevelProfitMultiplier.Select(l => Codes[g]).ToArray();
			// Twelve messages, e.g. g = 0 at level 500 gives "Sushi Restaurant profit x3".
			s.unlockMessage = Milestones.Select(l => Names[g] + (l <= 400 ? " speed x2" : " profit x3")).ToArray();
			s.nameblocks = new GameObject[Milestones.Length]; s.nameblocksPorts = new GameObject[Milestones.Length];
		}));
		UnlockGoldScript goldUnlock = Add<UnlockGoldScript>("Unlocks/Gold", s =>
		{
			s.masterScript = titles; s.moneymanager = money; s.mainGen = mainGen;
			// Eight gold levels paired by index with eight gold amounts, e.g. level 10 pays 5.
			s.numLevelsGold = new[] { 10, 25, 50, 100, 150, 200, 250, 300 };
			s.numGold = new double[] { 5, 5, 10, 10, 15, 15, 20, 25 };
			s.numLevelsDoubleSpeed = new[] { 25, 50, 100, 200, 300, 400 };
			s.numLevelsMultiplier = new[] { 500, 600, 700, 800, 900, 1000 };
			s.nameblocks = new GameObject[20];
		});
		// allUnlock gets the ten per-business unlock scripts; the four UI arrays get ten
		// placeholders each.
		Add<UnlockManager>("Managers/UnlockManager", s => { s.mainGen = mainGen; s.moneymanager = money; s.allUnlock = unlocks; s.goldunlock = goldUnlock;
			s.mainbtnIcon = new UnityEngine.UI.Image[10]; s.mainbtnName = new TextMeshProUGUI[10]; s.mainbtnIcon_Portrait = new UnityEngine.UI.Image[10]; s.mainbtnName_Portrait = new TextMeshProUGUI[10]; });
		// Deactivated before anything goes under it, so every template below is inactive in the
		// hierarchy and stays out of Program's lists of buttons, taps and texts.
		Obj("Prefabs").SetActive(false);
		// The sparkle template carries its particle and effect components before ParticleManager
		// is handed it.
		GameObject sparkle = Host.Placeholder("Sparkle", Obj("Prefabs").transform);
		sparkle.AddComponent<ParticleSystem>();
		sparkle.AddComponent<CFX_AutoStopLoopedEffect>();
		sparkle.AddComponent<RecycleGameObject>();
		Add<ParticleManager>("Managers/ParticleManager", s => s.prefabs = sparkle);

		Add<InvestorManager>("Managers/InvestorManager", s => s.MoneyManagerObj = money);
		Add<ShopManager>("Managers/ShopManager", s => { s.generatorsObj = gens; s.mainGen = mainGen; s.MoneyManagerObj = money; s.iapBtns = new GameObject[6]; s.iapBtnsPort = new GameObject[6]; });
		Add<AdvisorScript>("Managers/Advisor", s =>
		{
			s.mainGen = mainGen; s.MoneyManager = money; s.GoldUpgrade = gold; s.genUnlocks_Levels = unlocks;
			s.ActiveMultiplerAdvise = true; s.adviseOkaybtn = new GameObject[5]; s.adviseOkaybtn_Port = new GameObject[5];
		});
		Add<AdviserChecker>("Managers/Advisor", s => { s.checkIfcanServe = true; s.origColor = Color.white; s.blinkColor = Color.green; });
		Add<HelpManagerScript>("Managers/HelpManager", s =>
		{
			// Five titles paired with five help messages by index.
			s.TitleOfMessage = new[] { "Managers", "Upgrades", "Grand Masters", "Gold", "Time-Warp" };
			s.helpMesssage = new[] { "A manager runs a business for you, even while you are away.", "Upgrades multiply the profits of a business, or of all of them.",
				"Grand Masters join when you restart your empire; each one adds to every profit.", "Gold buys boosts, time-warps and handy buttons.",
				"A time-warp pays the earnings of your managed businesses for the time at once." };
		});
		Add<Scroll>("Managers/Ticker", s => { s.mainGen = mainGen; s.getMoneyUnit = money; s.generators = gens; s.speed = 100; });
		Add<BusinessManagerScript>("Managers/BusinessManager", s =>
		{
			// Two extra businesses, with each index holding its unlock time, amount and launch
			// flag.
			s.MoneyManagerObj = money; s.TimeBusinessUnlock = new float[] { 3600, 7200 }; s.AmountBusiness = new double[] { 1e9, 1e12 }; s.timerLaunch = new bool[2];
		});
		Add<BonusController>("Managers/BonusController", s =>
		{
			s.generators = gens; s.randomCoin = new double[] { 100, 500, 1000, 5000 }; s.timeCoin = new float[] { 60, 120, 180 }; s.delayTimeCoin = new float[] { 5, 10 }; s.timeMoveCoin = 8;
			s.tmproPrefab = Host.Placeholder("BonusText", Obj("Prefabs").transform);
			s.tmproPrefab.AddComponent<TmproAnimBonus>().timeMove = 1;
			s.coinPrefab = Host.Placeholder("BonusCoin", Obj("Prefabs").transform);
		});
		GameObject coin = Host.Placeholder("Coin", Obj("Prefabs").transform);
		// The coin template's script starts disabled.
		coin.AddComponent<CoinScript>().enabled = false;
		Add<ConveyorScript>("Managers/Conveyor", s =>
		{
			s.giftBoxPrefab = Host.Placeholder("GiftBox", Obj("Prefabs").transform); s.CashPrefab = coin;
			s.coinWeight = 40; s.gensWeight = 30; s.bigcoinWeight = 15; s.gens15Weight = 14; s.StartMoving = true; s.countdownSpawn = true;
		});
		Add<IconFxSCale>("Managers/CashIcon", s => s.nameIcon = "Cash");
		Add<IconFxSCale>("Managers/GoldIcon", s => s.nameIcon = "RocketFuel");

		Add<RateReviewScript>("RateReviewHandler", s => { s.generatorsObj = gens; s.timeShowup = 1800; s.GplayRateMeLink = "market://details?id=com.example.idle"; });
		// rewardTime is 14400 seconds; the three rewards pair by index with 1, 3 and 5.
		Add<RewardManager>("RewardManager", s => { s.rewardTime = 4 * 3600; s.rewardName = new[] { "Chips", "Chips", "Chips" }; s.rewardNum = new[] { 1, 3, 5 }; });
		Add<DailyRewardScript>("DailyRewardManager", s =>
		{
			s.rewardNum = new[] { 5, 10, 15, 20, 25, 50 };
			s.rewardText = new TextMeshProUGUI[6]; s.rewardTextPort = new TextMeshProUGUI[6]; s.coverReward = new GameObject[6]; s.coverRewardPort = new GameObject[6];
		});
		// 72 × 3600 = 259200 seconds.
		Add<StartPackScript>("StarterPackManager", s => { s.mainMoney = money; s.timeEvent = 72 * 3600; });
		// The deal's and the journey's buttons are hidden until their scripts show them.
		foreach (GameObject b in Add<WeekendDealsHandler>("WeekendDealsHandler").dealBtns) b.SetActive(false);
		// Fill gave the null explorationBtns a landscape/portrait pair. They stay hidden until
		// ExplorationScriptNew gets "OnShowExplorationBtn" and sets each one active.
		foreach (GameObject b in Add<ExplorationScriptNew>("Exploration").explorationBtns) b.SetActive(false);
		Add<ExplorationTutorial>("Managers/ExplorationTutorial", s =>
		{
			s.tutorialMessage = new[] { "Send your Sensei on a journey!", "Watch an ad to bring your Sensei home sooner.", "Your Sensei is on the way back.", "Your Sensei is home: spin the wheel!" };
			// Four hint flags, all starting false.
			s.TutorialObj = new GameObject[4]; s.TutorialObjPort = new GameObject[4]; s.tutorialActive = new List<bool>(new bool[4]);
		});

		// The wheel: eight slots, each with its hours, multiplier and gold labels and an icon.
		Add<SpinHandler>("Managers/SpinHandler", s =>
		{
			// Eight slots, each paired by index with an amount and a time (0 where the reward has
			// none).
			s.Rewards = new[] { "Multiplier", "Chips", "TimeWarp", "Multiplier", "Chips", "TimeWarp", "Multiplier", "Chips" };
			s.giveRewards = new double[] { 2, 5, 1, 3, 10, 2, 5, 20 };
			s.givetimeEvent = new float[] { 3600, 0, 0, 3600, 0, 0, 1800, 0 };
			s.rewardIcons = new Sprite[3];
			// Two wheels under the SpinHandler object, each with eight "Slot" children.
			s.wheelObj = Many(2, w => { GameObject wheel = Host.Placeholder("Wheel" + w, s.transform); for (int i = 0; i < 8; i++) Host.Placeholder("Slot" + i, wheel.transform); return wheel; });
		});
		// Scenery and effects: the belt and road segments, pulsing and shaking icons, tutorial arrows,
		// the menu badges and each business's door.
		Add<ConveyorScript2>("Scenery/Conveyor", s => { s.LandScapeConveyor = new GameObject[3]; s.PortraitConveyor = new GameObject[3]; });
		Add<GroundScript>("Scenery/Ground", s => { s.groundObjLandscape = new GameObject[3]; s.groundObjPort = new GameObject[3]; s.RoadSpeed = 50; s.GrassSpeed = 50; });
		Add<GroundScriptParallax>("Scenery/Parallax", s => { s.RoadSpeed = 50; s.CloudSpeed = 20; s.buildingSpeed = 30; s.UfoSpeed = 40; s.airplaneSpeed = 60; });
		// The tween component is put on before ShakingScript is added, so it is already there.
		Obj("Scenery/GiftIcon").AddComponent<DG.Tweening.DOTweenAnimation>();
		Add<ShakingScript>("Scenery/GiftIcon");
		// The Image goes on before ColorPulse, so the pulse script is added to an object that
		// already has one.
		Obj("Scenery/BoostBorder").AddComponent<UnityEngine.UI.Image>();
		Add<ColorPulse>("Scenery/BoostBorder", s => { s.origColor = Color.white; s.blinkColor = Color.green; });
		Add<ArrowLocation>("Scenery/Arrow");
		Obj("Scenery/TutorialArrow").AddComponent<UnityEngine.UI.Image>();
		Add<ArrowLocationTutorial>("Scenery/TutorialArrow");
		// Four badge objects under "Menu", each with its own script.
		foreach (string badge in new[] { "Shop", "Upgrades", "Managers", "Investors" }) Add<MenuNotifyScript>("Menu/" + badge);
		// Obj named each business object after the last part of its path, so gen.name is its code
		// and this adds one script to each of the ten business objects.
		foreach (GeneratorScript gen in gens) Add<UnlockScriptGenerator>("Generators/LandScape/" + gen.name);

		Add<SpinnerTutorial>("Managers/SpinnerTutorial", s =>
		{
			s.tutorialMessage = new[] { "Tap the free spin!", "Spin the wheel!", "Watch an ad for another spin.", "Good luck!" };
			// Four hint flags, all starting false.
			s.TutorialObj = new GameObject[4]; s.TutorialObjPort = new GameObject[4]; s.tutorialActive = new List<bool>(new bool[4]);
		});
	}

	// What an investor upgrade's name says it improves: investor effectiveness, a business's levels
	// ("Swap"), the profits of the business it names, or all profits.
	static readonly string[,] AngelWords = { { "Fish Market", "FishMarket" }, { "Fishing", "FishingBoat" }, { "Home Delivery", "Delivery" }, { "Sake", "Sake" },
		{ "Green Tea", "GreenTea" }, { "Cart", "Cart" }, { "Chef", "ChefSchool" }, { "Salmon", "SalmonFarm" }, { "Franchise", "Franchise" }, { "Sushi Restaurant", "Restaurant" } };

	/// <summary>
	/// Maps an investor upgrade name to the target code its numProfit and cost rows refer to.
	/// </summary>
	static string AngelTarget(string name)
	{
		// Checked before the business phrases, so any name starting "Grand Master" is "Investor"
		// whatever else it contains.
		if (name.StartsWith("Grand Master")) return "Investor";
		// The first row whose phrase the name contains wins, so row order decides when a name
		// holds more than one phrase. A name with "Green Tea" gives "GreenTea", or
		// "GreenTea_Level" if it also contains "Swap".
		for (int i = 0; i < AngelWords.GetLength(0); i++)
			if (name.Contains(AngelWords[i, 0])) return AngelWords[i, 1] + (name.Contains("Swap") ? "_Level" : "");
		// A name matching no phrase targets all profits.
		return "All";
	}
}
