/*
 * Keeps one persistent instance that builds a fixed table of missions, each tied to a player
 * level, and answers which missions apply to the player's current level. Each Mission turns a
 * "key:value;key:value" rule string into a MissionRules dictionary keyed by RuleType. It then
 * builds its localized title by replacing "{n}" placeholders with rule values or with translated
 * car and map names. Race results are stored in a mission's MissionRules through its Set methods,
 * and GetMissionsStatus then compares them with the targets. Finished and collected flags live in
 * UserPrefs under keys built from the mission id, and mapLevels gives the player level that
 * unlocks each Maps value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionsManager : MonoBehaviour
{
	/// <summary>
	/// The numeric values are the keys written in the rule strings passed to Mission and the
	/// numbers inside "{n}" title placeholders, so changing them changes how every mission in Awake
	/// is parsed and titled.
	/// </summary>
	public enum RuleType
	{
		CollectedNitro = 1,
		CollectedStopLight = 2,
		CollectedCoin = 3,
		EarnedCoin = 4,
		TransportPassanger = 5,
		NearPassCount = 6,
		ElapsedTime = 7,
		TimeLeft = 8,
		CarType = 9,
		MapType = 10,
		LoopCount = 11
	}

	/// <summary>
	/// TranslateTitle uses the number to pick the localization term, e.g. Mission9 looks up
	/// "mission9"; the table in Awake uses Mission1, 3, 4, 5, 6, 7 and 9.
	/// </summary>
	public enum MissionType
	{
		Mission1 = 1,
		Mission2 = 2,
		Mission3 = 3,
		Mission4 = 4,
		Mission5 = 5,
		Mission6 = 6,
		Mission7 = 7,
		Mission8 = 8,
		Mission9 = 9,
		Mission10 = 10,
		Mission11 = 11,
		Mission12 = 12,
		Mission13 = 13,
		Mission14 = 14,
		Mission15 = 15,
		Mission16 = 16
	}

	public enum MissionStatus
	{
		Finished,
		Unfinished,
		Failed
	}

	/// <summary>
	/// One mission's fixed definition plus its stored progress flags; its rules object holds both
	/// the targets and the latest recorded results.
	/// </summary>
	public class Mission
	{
		/// <summary>
		/// Created by the field initializer, which runs before the constructor body, so ParseRules
		/// can add to it straight away.
		/// </summary>
		public MissionRules rules = new MissionRules();
		public int id;
		public int level;
		public MissionType type;
		public string title;
		public PrizeTypes prizeType;
		public string prizeCar;
		public int prizeValue;

		/// <summary>
		/// Rules are parsed before TranslateTitle because the title placeholders are filled from
		/// the parsed rules; the Title argument is stored first but then replaced by the localized
		/// text that TranslateTitle builds.
		/// </summary>
		public Mission(int Id, int Level, MissionType Type, string Title, PrizeTypes PrizeType, string PrizeCar,
			int PrizeValue, string rules)
		{
			id = Id;
			level = Level;
			type = Type;
			title = Title;
			prizeType = PrizeType;
			prizeCar = PrizeCar;
			prizeValue = PrizeValue;
			ParseRules(rules);
			TranslateTitle();
		}

		/// <summary>
		/// Reads and writes UserPrefs on every access under "missFinish" plus the id, e.g. id 7
		/// uses "missFinish7", so two missions sharing an id would share this flag.
		/// </summary>
		public bool isFinished
		{
			get { return UserPrefs.GetBool("missFinish" + id); }
			set { UserPrefs.SetBool("missFinish" + id, value); }
		}

		/// <summary>
		/// Same scheme as isFinished with the "missCollect" prefix, e.g. id 7 uses "missCollect7".
		/// </summary>
		public bool isCollected
		{
			get { return UserPrefs.GetBool("missCollect" + id); }
			set { UserPrefs.SetBool("missCollect" + id, value); }
		}

		/// <summary>
		/// Example: "5:2;9:1" splits on ';' into "5:2" and "9:1", giving TransportPassanger = 2 and
		/// CarType = 1. A piece without exactly one colon, such as the empty piece after a trailing
		/// ';', is skipped; a non-numeric part makes int.Parse throw, and a repeated key makes
		/// AddRule throw.
		/// </summary>
		private void ParseRules(string Rules)
		{
			var rulesArray = Rules.Split(';');
			foreach (var ruleStr in rulesArray)
			{
				var ruleArray = ruleStr.Split(':');
				if (ruleArray.Length == 2)
					rules.AddRule((RuleType) int.Parse(ruleArray[0]), int.Parse(ruleArray[1]));
			}
		}

		/// <summary>
		/// Starts from the translation of "mission" plus the type number and replaces each "{key}"
		/// with that rule's value. For rules 5:2 and 9:1 it replaces "{5}" with "2" and "{9}" with
		/// the translation of the InGameCarTypes name whose value is 1.
		/// </summary>
		public void TranslateTitle()
		{
			var t = I2.Loc.LocalizationManager.GetTermTranslation("mission" + (int) type);
			foreach (var rule in rules.GetRulesArray())
			{
				// The car value is cast to InGameCarTypes and its enum name is used as the
				// localization term, so rule values must match that enum's numbers.
				if (rule.Key == RuleType.CarType)
				{
					var car = (InGameCarTypes) rule.Value;
					var carName = car.ToString();
					t = t.Replace("{" + ((int) rule.Key).ToString() + "}",
						I2.Loc.LocalizationManager.GetTermTranslation(carName));
				}

				// The else pairs only with this MapType test, so a CarType rule also reaches the
				// plain numeric replacement below; its "{9}" has already been replaced by then, so
				// that second Replace changes nothing.
				if (rule.Key == RuleType.MapType)
				{
					var map = (Maps) rule.Value;
					var mapName = map.ToString();
					t = t.Replace("{" + ((int) rule.Key).ToString() + "}",
						I2.Loc.LocalizationManager.GetTermTranslation(mapName));
				}
				else
				{
					t = t.Replace("{" + ((int) rule.Key).ToString() + "}", rule.Value.ToString());
				}
			}
			// RetranslateMissions calls this method again for every mission, so the title can be
			// rebuilt from the current localization at any time.
			title = t;
		}

		/// <summary>
		/// Returns the mission's own MissionRules instance, so results set through it are what this
		/// mission's status check sees.
		/// </summary>
		public MissionRules GetRules()
		{
			return rules;
		}
	}

	/// <summary>
	/// Targets go into the dictionary through AddRule, and achieved values go into the private
	/// fields through the Set methods; GetMissionsStatus compares the two.
	/// </summary>
	public class MissionRules
	{
		/// <summary>
		/// Maps each RuleType to its target; the ElapsedTime target is multiplied by 60 before it
		/// is compared.
		/// </summary>
		private Dictionary<RuleType, int> rules = new Dictionary<RuleType, int>();
		/// <summary>
		/// Achieved values start at 0 and change only through the Set methods below; nothing here
		/// resets them.
		/// </summary>
		private int collectedNitro;
		private int collectedStopLight;
		private int collectedCoin;
		private int earnedCoin;
		private int transportPassanger;
		
		private int nearPassCount;

		private int elapsedTime;

		private int timeLeft;
		private int carType;
		private int mapType;

		private int loopCount;

		/// <summary>
		/// Dictionary.Add throws if this rule type is already present, whereas SetRuleValue
		/// overwrites or adds.
		/// </summary>
		public void AddRule(RuleType type, int value)
		{
			rules.Add(type, value);
		}

		/// <summary>
		/// Returns the live dictionary, which TranslateTitle enumerates; adding or removing keys
		/// during that enumeration would throw.
		/// </summary>
		public Dictionary<RuleType, int> GetRulesArray()
		{
			return rules;
		}

		public void SetRuleValue(RuleType type, int value)
		{
			rules[type] = value;
		}

		/// <summary>
		/// A missing rule reads as 0, the same as a zero target; IsRuleExist tells the two apart.
		/// </summary>
		public int GetRuleValue(RuleType type)
		{
			if (!rules.ContainsKey(type))
				return 0;
			return rules[type];
		}

		public bool IsRuleExist(RuleType type)
		{
			return rules.ContainsKey(type);
		}

		/// <summary>
		/// Every rule with a positive target must be met, and the first unmet one returns
		/// Unfinished; when all pass, or there are no rules, the result is Finished. Car and map
		/// need an exact match, the rest need achieved &gt;= target. Example: rules 5:4;9:2 with 3
		/// passengers gives Unfinished, while 4 passengers and car 2 give Finished.
		/// </summary>
		public MissionStatus GetMissionsStatus()
		{
			foreach (var rule in rules)
			{
				// Targets of zero or below are skipped, so a mission whose rules are all such
				// values reports Finished, and a car or map value of 0 can never be required.
				if (rule.Value <= 0) continue;

				// if rule type is CarType
				if (rule.Key == RuleType.CarType)
				{
					// carType stays 0 until SetCarType is called, so any positive car target fails
					// until then.
					if (rule.Value != carType)
						return MissionStatus.Unfinished;
				}

				// if rule type is MapType
				if (rule.Key == RuleType.MapType)
				{
					if (rule.Value != mapType)
						return MissionStatus.Unfinished;
				}

				if (rule.Key == RuleType.CollectedNitro)
				{
					if (rule.Value > collectedNitro)
						return MissionStatus.Unfinished;
				}

				if (rule.Key == RuleType.CollectedStopLight)
				{
					if (rule.Value > collectedStopLight)
						return MissionStatus.Unfinished;
				}

				if (rule.Key == RuleType.CollectedCoin)
				{
					if (rule.Value > collectedCoin)
						return MissionStatus.Unfinished;
				}

				if (rule.Key == RuleType.EarnedCoin)
				{
					if (rule.Value > earnedCoin)
						return MissionStatus.Unfinished;
				}

				if (rule.Key == RuleType.TransportPassanger)
				{
					if (rule.Value > transportPassanger)
						return MissionStatus.Unfinished;
				}

				if (rule.Key == RuleType.NearPassCount)
				{
					if (rule.Value > nearPassCount)
						return MissionStatus.Unfinished;
				}

				if (rule.Key == RuleType.ElapsedTime)
				{
					// Example: a target of 2 needs elapsedTime of at least 120.
					if ((rule.Value * 60) > elapsedTime)
						return MissionStatus.Unfinished;
				}

				// Needs at least the target remaining, e.g. target 30 passes with 30 or more.
				if (rule.Key == RuleType.TimeLeft)
				{
					if (rule.Value > timeLeft)
						return MissionStatus.Unfinished;
				}

				// Needs at least as many loops as the target, e.g. "11:4" passes with 4 or more.
				if (rule.Key == RuleType.LoopCount)
				{
					if (rule.Value > loopCount)
						return MissionStatus.Unfinished;
				}
			}

			return MissionStatus.Finished;
		}

		/// <summary>
		/// Each setter overwrites the stored value rather than adding to it, so callers pass
		/// running totals.
		/// </summary>
		public void SetCollectedNitro(int Count)
		{
			collectedNitro = Count;
		}

		public void SetCollectedStopLight(int Count)
		{
			collectedStopLight = Count;
		}

		public void SetCollectedCoin(int Count)
		{
			collectedCoin = Count;
		}

		public void SetEarnedCoin(int Count)
		{
			earnedCoin = Count;
		}

		public void SetTransportPassanger(int Count)
		{
			transportPassanger = Count;
		}

		public void SetNearPassCount(int Count)
		{
			nearPassCount = Count;
		}

		public void SetElapsedTime(int ElapsedTime)
		{
			elapsedTime = ElapsedTime;
		}

		public void SetTimeLeft(int TimeLeft)
		{
			timeLeft = TimeLeft;
		}

		/// <summary>
		/// Compared by exact equality with the CarType rule value, so the number must use the same
		/// numbering as the rule strings.
		/// </summary>
		public void SetCarType(int CarType)
		{
			carType = CarType;
		}

		/// <summary>
		/// Compared by exact equality with the MapType rule value.
		/// </summary>
		public void SetMapType(int MapType)
		{
			mapType = MapType;
		}

		public void SetLoopCount(int Count)
		{
			loopCount = Count;
		}
	}

	/// <summary>
	/// Set by the first Awake or found lazily by the instance getter.
	/// </summary>
	private static MissionsManager _instance;
	/// <summary>
	/// Indexed by the (int) value of Maps, each element is the minimum player level; e.g. index 2
	/// unlocks at level 10. With five entries, a Maps value above 4 would be out of range in
	/// GetMapLevel.
	/// </summary>
	public static int[] mapLevels = {0, 3, 10, 15, 25};
	public Mission[] missions;

	/// <summary>
	/// Falls back to FindObjectOfType when no instance is stored yet or the stored one was
	/// destroyed, which Unity reports as null; it can still return null if none exists.
	/// </summary>
	public static MissionsManager instance
	{
		get
		{
			if (_instance == null) _instance = FindObjectOfType<MissionsManager>();
			return _instance;
		}
	}

	/// <summary>
	/// The first instance keeps itself and survives scene loads; a later duplicate destroys its own
	/// GameObject and returns before building a table, so the existing missions and their state
	/// stay in place.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		// Holds 90 missions with ids 1 to 90 in order, three per level for levels 1 to 30. Rule
		// strings use RuleType numbers, e.g. "5:4;9:2" asks for 4 passengers with car 2. Ids key
		// the saved UserPrefs flags, so changing an id detaches a mission from its saved progress.
		missions = new Mission[]
		{
			// 1-ci level 1-ci mission
			new Mission(1, 1, MissionType.Mission1, "Transport {5} passenger with {9} car", PrizeTypes.Coin,
				string.Empty, 50, "5:2;9:1"),

			// 1-ci level 2ci
			new Mission(2, 1, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				50, "1:1"),

			// 1-ci level 3cu
			new Mission(3, 1, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin, string.Empty,
				50, "2:1"),

			// 2ci level 1ci
			new Mission(4, 2, MissionType.Mission1, "Transport {5} passenger with {9} car", PrizeTypes.Coin,
				string.Empty,
				100, "5:4;9:2"),

			// 2ci level 2ci
			new Mission(5, 2, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				100, "6:1"),

			// 2ci 1evel 3cu
			new Mission(6, 2, MissionType.Mission1, "Transport {5} passenger with {9} car", PrizeTypes.Coin,
				string.Empty,
				100, "5:6;9:3"),


			// 3cu level 1ci
			new Mission(7, 3, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				150, "4:40"),

			// 3cu level 2ci
			new Mission(8, 3, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				150, "3:1"),

			// 3cu level 3cu
			new Mission(9, 3, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin, string.Empty,
				150, "11:1"),


			// 4cu level
			new Mission(10, 4, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 200, "5:4;9:1"),

			// 4cu level 2ci
			new Mission(11, 4, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				200, "1:2"),

			// 4cu level 3cu
			new Mission(12, 4, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin, string.Empty,
				200, "2:2"),


			// 5ci level 1ci
			new Mission(13, 5, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				250, "5:6;9:2"),

			// 5ci level 2ci
			new Mission(14, 5, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				250, "6:2"),

			// 5ci level 3cu
			new Mission(15, 5, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				250, "5:8;9:3"),


			// 6ci level 1ci
			new Mission(16, 6, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				300, "4:80"),

			// 6ci level 2ci
			new Mission(17, 6, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				300, "3:2"),

			// 6ci level 3uc
			new Mission(18, 6, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				300,
				"11:2"),


			// 7ci level 1ci
			new Mission(19, 7, MissionType.Mission1, "Transport {5} passenger with {9} car", PrizeTypes.Coin,
				string.Empty,
				350, "5:10;9:5"),

			// 7ci level 2ci
			new Mission(20, 7, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				350, "1:2"),

			// 7ci level 3cu
			new Mission(21, 7, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin, string.Empty,
				350, "2:2"),


			// 8ci level1ci
			new Mission(22, 8, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				400, "5:12;9:6"),

			new Mission(23, 8, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				400, "6:2"),

			new Mission(24, 8, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				400, "5:12;9:7"),


			// 9cu level
			new Mission(25, 9, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				450, "4:100"),

			// 9cu level2ci
			new Mission(26, 9, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				450, "3:3"),

			// 9cu level3cu
			new Mission(27, 9, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				450,
				"11:4"),

			// 10cu level1ci
			new Mission(28, 10, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 500, "5:15;9:5"),

			// 10cu level2ci
			new Mission(29, 10, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				500, "1:3"),

			// 10cu level3cu
			new Mission(30, 10, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin,
				string.Empty,
				500, "2:3"),


			// 11ci level1ci
			new Mission(31, 11, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 550, "5:17;9:6"),

			// 11ci level2ci
			new Mission(32, 11, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				550, "6:3"),

			// 11ci level3ci
			new Mission(33, 11, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				550, "5:17;9:7"),


			// 12ci level1ci
			new Mission(34, 12, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				600, "4:150"),

			// 12ci level2ci
			new Mission(35, 12, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				600, "3:3"),

			// 12ci level3cu
			new Mission(36, 12, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				600, "11:5"),


			// 13ci level1ci
			new Mission(37, 13, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 650, "5:20;9:8"),

			// 13ci level2ci
			new Mission(38, 13, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				650, "1:4"),

			// 13ci level3cu
			new Mission(39, 13, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin,
				string.Empty,
				650, "2:4"),


			// 14cu level1ci
			new Mission(40, 14, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 700, "5:25;9:9"),

			// 14cu level2ci
			new Mission(41, 14, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				700, "6:4"),

			// 14cu level3cu
			new Mission(42, 14, MissionType.Mission1, "Transport {5} passenger with {9} car", PrizeTypes.Coin,
				string.Empty,
				700, "5:25;9:10"),


			// 15ci level1ci
			new Mission(43, 15, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				800, "4:200"),

			// 15ci level2ci
			new Mission(44, 15, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				800, "3:4"),

			// 15ci level3cu
			new Mission(45, 15, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				800, "11:7"),


			// 16ci level1ci
			new Mission(46, 16, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 850, "5:25;9:8"),

			// 16ci level2ci
			new Mission(47, 16, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				850, "1:5"),

			// 16ci level3cu
			new Mission(48, 16, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin,
				string.Empty,
				850, "2:5"),


			// 17ci level1ci
			new Mission(49, 17, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 900, "5:30;9:9"),

			// 17ci level2ci
			new Mission(50, 17, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				900, "6:5"),

			// 17ci level3cu
			new Mission(51, 17, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				900, "5:30;9:10"),

			// 18ci level1ci
			new Mission(52, 18, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				950, "4:250"),

			// 18ci level2ci
			new Mission(53, 18, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				950, "3:5"),

			// 18ci level3cu
			new Mission(54, 18, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				950, "11:8"),


			// 19ci level1ci 
			new Mission(55, 19, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1000, "5:30;9:9"),

			// 19ci level2ci
			new Mission(56, 19, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				1000, "1:5"),

			// 19ci level3cu
			new Mission(57, 19, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin,
				string.Empty,
				1000, "2:5"),


			// 20ci level1ci
			new Mission(58, 20, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1050, "5:35;9:10"),

			// 20ci level2ci
			new Mission(59, 20, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				1050, "6:6"),

			// 20ci level3cu
			new Mission(60, 20, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				1050, "5:35;9:11"),


			// 21ci level1ci
			new Mission(61, 21, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				1100, "4:300"),

			// 21ci level2ci
			new Mission(62, 21, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				1100, "3:6"),

			// 21ci level3cu
			new Mission(63, 21, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				1100, "11:10"),


			// 22ci level1ci
			new Mission(64, 22, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1150, "5:35;9:9"),

			// 22ci level2ci
			new Mission(65, 22, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				1150, "1:6"),

			// 22ci level3cu
			new Mission(66, 22, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin,
				string.Empty,
				1150, "2:6"),


			// 23ci level1ci
			new Mission(67, 23, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1200, "5:40;9:10"),

			// 23ci level2ci
			new Mission(68, 23, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				1200, "6:6"),

			// 23ci level3cu
			new Mission(69, 23, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				1200, "5:40;9:11"),


			// 24ci level1ci
			new Mission(70, 24, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				1250, "4:350"),

			// 24ci level2ci
			new Mission(71, 24, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				1250, "3:6"),

			// 24ci level3cu
			new Mission(72, 24, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				1250, "11:11"),


			// 25ci level1ci
			new Mission(73, 25, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1300, "5:40;9:12"),

			// 25ci level2ci
			new Mission(74, 25, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				1300, "1:7"),

			// 25ci level3cu
			new Mission(75, 25, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin,
				string.Empty,
				1300, "2:7"),


			// 26ci level1ci
			new Mission(76, 26, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1350, "5:45;9:13"),

			// 26ci level2ci
			new Mission(77, 26, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				1350, "6:8"),

			// 26ci level3cu
			new Mission(78, 26, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				1350, "5:45;9:14"),


			// 27ci level1ci
			new Mission(79, 27, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				1400, "4:400"),

			// 27ci level2ci
			new Mission(80, 27, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				1400, "3:7"),

			// 27ci level3cu
			new Mission(81, 27, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				1400, "11:12"),


			// 28ci  level1ci
			new Mission(82, 28, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1450, "5:45;9:12"),

			// 28ci level2ci
			new Mission(83, 28, MissionType.Mission3, "Collect {1} nitro item", PrizeTypes.Coin, string.Empty,
				1450, "1:8"),

			// 28ci level3cu
			new Mission(84, 28, MissionType.Mission4, "Collect {2} red light item", PrizeTypes.Coin,
				string.Empty,
				1450, "2:8"),


			// 29ci level1ci
			new Mission(85, 29, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin,
				string.Empty, 1500, "5:50;9:13"),

			// 29ci level2ci
			new Mission(86, 29, MissionType.Mission7, "Near miss {6} cars during race", PrizeTypes.Coin, string.Empty,
				1500, "6:9"),

			// 29ci leve3cu
			new Mission(87, 29, MissionType.Mission1, "Transport {5} passenger with {9} car",
				PrizeTypes.Coin, string.Empty,
				1500, "5:50;9:14"),


			// 30ci level1ci
			new Mission(88, 30, MissionType.Mission9, "Earn {4} coins during race", PrizeTypes.Coin, string.Empty,
				1550, "4:450"),

			// 30ci level2ci
			new Mission(89, 30, MissionType.Mission5, "Collect {3} coin item", PrizeTypes.Coin, string.Empty,
				1550, "3:8"),

			// 30ci level3cu
			new Mission(90, 30, MissionType.Mission6, "Make {11} loop during race", PrizeTypes.Coin,
				string.Empty,
				1550, "11:15")
		};
	}

	/// <summary>
	/// Example: a map whose value is 3 returns 15.
	/// </summary>
	public static int GetMapLevel(Maps map)
	{
		return mapLevels[(int) map];
	}

	/// <summary>
	/// Sets a UserPrefs flag named after each map whose required level the player has reached, and
	/// never clears one. With playerLevel 12, indices 0, 1 and 2 (levels 0, 3 and 10) are set, and
	/// index 0 is set for any level of 0 or more.
	/// </summary>
	public static void CheckLevelLocks()
	{
		for (int i = 0; i < mapLevels.Length; i++)
		{
			var m = (Maps) i;
			if (MainManager.playerLevel >= mapLevels[i])
			{
				UserPrefs.SetBool(m.ToString(), true);
			}
		}
	}

	/// <summary>
	/// Linear search by id; returns null when nothing matches, so callers must check the result.
	/// </summary>
	public Mission GetMissionById(int Id)
	{
		for (int i = 0; i < missions.Length; i++)
		{
			if (missions[i].id == Id) return missions[i];
		}

		return null;
	}

	/// <summary>
	/// Matches the player level exactly, so with this table it yields three missions for levels 1
	/// to 30 and an empty list otherwise.
	/// </summary>
	public List<Mission> GetCurrentMissions()
	{
		List<Mission> missionList = new List<Mission>();
		int level = MainManager.playerLevel;
		for (int i = 0; i < missions.Length; i++)
		{
			if (missions[i].level == level)
				missionList.Add(missions[i]);
		}
		return missionList;
	}

	/// <summary>
	/// Returns false for an empty table or for any unfinished mission at the current level. It
	/// returns true when none at the level is unfinished, including a level with no missions such
	/// as 31.
	/// </summary>
	public bool IsCurrentMissionsFinished()
	{
		if (missions.Length > 0)
		{
			for (int i = 0; i < missions.Length; i++)
			{
				if (missions[i].level != MainManager.playerLevel) continue;
				if (!missions[i].isFinished)
					return false;
			}
		}
		else
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Counts missions at the current or any earlier level that are finished but not yet collected;
	/// flags on missions above the player's level are ignored.
	/// </summary>
	public int GetUncollectedRewardsCount()
	{
		int count = 0;
		for (int i = 0; i < missions.Length; i++)
		{
			if (missions[i].level <= MainManager.playerLevel && missions[i].isFinished && !missions[i].isCollected)
				count++;
		}
		return count;
	}

	/// <summary>
	/// The null check covers calls made before Awake has built the table; each title is rebuilt
	/// from the current localization.
	/// </summary>
	public void RetranslateMissions()
	{
		if (missions != null)
		{
			for (int i = 0; i < missions.Length; i++)
			{
				missions[i].TranslateTitle();
			}
		}
	}

	/// <summary>
	/// Throws NullReferenceException if called before Awake assigns missions.
	/// </summary>
	public int GetNumMissions()
	{
		return missions.Length;
	}
}
