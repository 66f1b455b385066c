/*
 * Keeps two lazily created singletons whose state lives in PlayerPrefs: LevelManager for level,
 * chapter and new-mode progress, and WalletManager for coins and hearts. LevelManager builds its
 * chapter and level tables from JSON TextAssets. The chapter order can depend on the referral
 * keyword from AppStartBridge, and a listener reloads the tables when that keyword arrives later.
 * Win and the Set methods move the player's position and write it back. WalletManager refills
 * hearts on a timer driven by server time and CountDownCenter. Every change is persisted through
 * its Save, and HUD code is notified through GameEvents.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// 管理关卡，章节，游戏进度
/// </summary>
public class LevelManager
{
	/// <summary>
	/// 实例
	/// </summary>
	private static LevelManager _instance;

	private LevelManager()
	{
		// Progress is read before any config is loaded, because OnReferKeywordUpdate and the
		// chapter swap both depend on it.
		PassedLevel = PlayerPrefs.GetInt("passed_lvl");
		CurrentLevel = PlayerPrefs.GetInt("current_lvl", 1);
		PassedChapter = PlayerPrefs.GetInt("passed_chapter");
		CurrentChapter = PlayerPrefs.GetInt("current_chapter", 1);
		NewModeCurrentLevel = PlayerPrefs.GetInt("new_mode_current_lvl", 1);
		recordVersion = PlayerPrefs.GetInt("record_version");

		int isKeywordUnlock = PlayerPrefs.GetInt("is_keyword_unlock");
		// A saved record version of exactly 1 forces the keyword-unlocked layout and stores that
		// choice, so later launches keep it even after the version is upgraded.
		if (recordVersion == 1)
		{
			isKeywordUnlock = 1;
			PlayerPrefs.SetInt("is_keyword_unlock", isKeywordUnlock);
		}
		if (isKeywordUnlock == 1)
		{
			LoadLevelConfig135();
		}
		else
		{
			LoadLevelConfig();
			LoadNewModeLevelConfig();
		}
		// The version is upgraded only after a config has been loaded, so the recordVersion check
		// above still sees the old stored value.
		if (recordVersion < ClientRecordVersion)
		{
			UpgradeRecordVersion();
		}

		// Reports passed chapters times ten plus passed levels, for example chapter 2 passed and 3
		// levels into chapter 3 gives 23.
		PlatformUtils.RecordMaxPassedLevel(GetPassedDisplayLevel());
		PlatformUtils.RecordMaxLevelCount(LevelCount);
	}

	public static LevelManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LevelManager();
			}
			return _instance;
		}
	}

	public int LevelCount { get; private set; }

	/// <summary>
	/// 已通过的关卡
	/// </summary>
	public int PassedLevel { get; private set; }

	/// <summary>
	/// 当前关卡
	/// </summary>
	public int CurrentLevel { get; private set; }

	/// <summary>
	/// 关卡总数
	/// </summary>
	public int ChapterCount { get; set; }

	/// <summary>
	/// 当前章节
	/// </summary>
	public int CurrentChapter { get; private set; }

	/// <summary>
	/// 已通过章节
	/// </summary>
	public int PassedChapter { get; private set; }

	/// <summary>
	/// 新模式当前关卡
	/// </summary>
	public int NewModeCurrentLevel { get; private set; }

	/// <summary>
	/// Fills newModeLevelInfos keyed by 1-based order. If a level matches the referral keyword, it
	/// is then swapped into order 1 and each swapped entry's Order is corrected.
	/// </summary>
	public void LoadNewModeLevelConfig()
	{
		TextAsset levelConfig = Resources.Load<TextAsset>("newmode_levels");

		JSONArray levels = JSON.Parse(levelConfig.text)["levels"].AsArray;
		for (int i = 0; i < levels.Count; i++)
		{
			JSONNode level = levels[i];
			NewModeLevelInfo levelInfo = NewModeLevelInfo.Parse(level);
			if (levelInfo != null)
			{
				// Order comes from the position in the JSON array. A level that fails to parse
				// still uses up its position.
				levelInfo.Order = i + 1;
				newModeLevelInfos[levelInfo.Order] = levelInfo;
			}
		}
		//获取引流词所在的间
		int keywordIndex = 0;
		// Reads orders 1 through Count. If several levels match, the last match wins, and a match
		// already at order 1 ends the method with nothing swapped.
		for (int i = 1; i < newModeLevelInfos.Count + 1; i++)
		{
			if (newModeLevelInfos[i].KeyWord == AppStartBridge.Instance.ReferKeyword)
			{
				if (i == 1)
				{
					return;
				}
				keywordIndex = i;
			}
		}

		//交换引流词和第一章第一个关卡
		if (keywordIndex > 1)
		{
			NewModeLevelInfo temp = newModeLevelInfos[keywordIndex];
			newModeLevelInfos[keywordIndex] = newModeLevelInfos[1];
			newModeLevelInfos[1] = temp;
			newModeLevelInfos[1].Order = 1;
			newModeLevelInfos[keywordIndex].Order = keywordIndex;
		}
	}

	/// <summary>
	/// Rebuilds the chapter and level tables for the standard layout. Outside new mode, only the
	/// keyword chapters whose Keyword equals the current referral keyword are put in front of the
	/// regular chapters.
	/// </summary>
	public void LoadLevelConfig()
	{
		//加载关卡配置

		chapterInfos.Clear();
		levelInfos.Clear();

		string keyword = AppStartBridge.Instance.ReferKeyword;
		if (!UserStrategy.IsReferNewMode())
		{
			// This is the subscription that lets OnReferKeywordUpdate reorder chapters once the
			// keyword becomes known after startup.
			AppStartBridge.Instance.AddKeywordUpdateListener(OnReferKeywordUpdate);
		}

		//加载作者信息
		Dictionary<int, AuthorInfo> authorMap = new Dictionary<int, AuthorInfo>();
		TextAsset authorAsset = Resources.Load<TextAsset>("authors");
		JSONNode infos = JSON.Parse(authorAsset.text).AsArray;
		for (int i = 0; i < infos.Count; i++)
		{
			JSONNode info = infos[i];
			AuthorInfo authInfo = AuthorInfo.Parse(info);
			// A later author entry with the same LevelId replaces an earlier one.
			authorMap[authInfo.LevelId] = authInfo;
		}

		TextAsset textAsset = Resources.Load<TextAsset>("levels");
		JSONNode levels = JSON.Parse(textAsset.text);
		JSONArray levels_array = levels["levels"].AsArray;
		for (int i = 0; i < levels_array.Count; i++)
		{
			JSONNode level = levels_array[i];
			LevelInfo levelInfo = LevelInfo.Parse(level);

			if (levelInfo != null)
			{
				// Chapters are parsed against this dictionary, so levels must be loaded before
				// chapters.
				levelInfos[levelInfo.Id] = levelInfo;

				// 补充作者信息
				if (authorMap.ContainsKey(levelInfo.Id))
				{
					levelInfo.Author = authorMap[levelInfo.Id];
				}
			}
		}

		LevelCount = levelInfos.Count;

		textAsset = Resources.Load<TextAsset>("chapters");
		JSONNode chapters = JSON.Parse(textAsset.text);
		List<ChapterInfo> chapterList = new List<ChapterInfo>();
		if (!UserStrategy.IsReferNewMode())
		{
			List<ChapterInfo> keywordChapterList = new List<ChapterInfo>();

			JSONArray keywordChapterArray = chapters["keyword_chapters"].AsArray;
			for (int i = 0; i < keywordChapterArray.Count; i++)
			{
				JSONNode chapter = keywordChapterArray[i];
				ChapterInfo chapterInfo = ChapterInfo.ParseChapterInfo(levelInfos, chapter);
				if (chapterInfo != null && chapterInfo.Keyword == keyword)
				{
					keywordChapterList.Add(chapterInfo);
				}
			}

			keywordChapterCount = keywordChapterList.Count;
			for (int i = 0; i < keywordChapterList.Count; i++)
			{
				ChapterInfo chapterInfo = keywordChapterList[i];
				chapterList.Add(chapterInfo);
			}
		}

		JSONArray chapterArray = chapters["chapters"].AsArray;
		for (int i = 0; i < chapterArray.Count; i++)
		{
			JSONNode chapter = chapterArray[i];
			ChapterInfo chapterInfo = ChapterInfo.ParseChapterInfo(levelInfos, chapter);
			if (chapterInfo != null)
			{
				chapterList.Add(chapterInfo);
			}
		}

		// Chapter ids are reassigned from 1 in final list order, so an id is a position rather
		// than a value from the JSON.
		for (int i = 0; i < chapterList.Count; i++)
		{
			ChapterInfo chapterInfo = chapterList[i];
			chapterInfo.Id = i + 1;
			chapterInfos[chapterInfo.Id] = chapterInfo;
		}

		ChapterCount = chapterInfos.Count;
		if (!UserStrategy.IsReferNewMode())
		{
			needSwapChapter = PlayerPrefs.GetInt("need_swap_chapter");
			// The stored flag makes the chapter 1/2 swap apply again on every reload and on later
			// launches.
			if (needSwapChapter == 1)
			{
				SwapChapter(1, 2);
			}
		}
	}

	/// <summary>
	/// Builds the keyword-unlocked layout. The chapter matching the referral keyword is moved to
	/// the front of the keyword chapters. The keyword chapters are then interleaved with the
	/// regular ones.
	/// </summary>
	public void LoadLevelConfig135()
	{
		//加载关卡配置

		chapterInfos.Clear();
		levelInfos.Clear();

		string keyword = AppStartBridge.Instance.ReferKeyword;

		//加载作者信息
		Dictionary<int, AuthorInfo> authorMap = new Dictionary<int, AuthorInfo>();
		TextAsset authorAsset = Resources.Load<TextAsset>("authors");
		JSONNode infos = JSON.Parse(authorAsset.text).AsArray;
		for (int i = 0; i < infos.Count; i++)
		{
			JSONNode info = infos[i];
			AuthorInfo authInfo = AuthorInfo.Parse(info);
			authorMap[authInfo.LevelId] = authInfo;
		}

		// 关卡
		TextAsset textAsset = Resources.Load<TextAsset>("levels");
		JSONNode levels = JSON.Parse(textAsset.text);
		JSONArray levels_array = levels["levels"].AsArray;
		for (int i = 0; i < levels_array.Count; i++)
		{
			JSONNode level = levels_array[i];
			LevelInfo levelInfo = LevelInfo.Parse(level);

			if (levelInfo != null)
			{
				levelInfos[levelInfo.Id] = levelInfo;

				// 补充作者信息
				if (authorMap.ContainsKey(levelInfo.Id))
				{
					levelInfo.Author = authorMap[levelInfo.Id];
				}
			}
		}

		LevelCount = levelInfos.Count;

		textAsset = Resources.Load<TextAsset>("chapters");
		JSONNode chapters = JSON.Parse(textAsset.text);
		List<ChapterInfo> keywordChapterList = new List<ChapterInfo>();

		JSONArray chapterArray = chapters["keyword_chapters"].AsArray;
		for (int i = 0; i < chapterArray.Count; i++)
		{
			JSONNode chapter = chapterArray[i];
			ChapterInfo chapterInfo = ChapterInfo.ParseChapterInfo(levelInfos, chapter);
			if (chapterInfo != null)
			{
				keywordChapterList.Add(chapterInfo);
			}
		}

		keywordChapterCount = keywordChapterList.Count;
		if (!String.IsNullOrEmpty(keyword))
		{
			int index = keywordChapterList.FindIndex(x => x.Keyword == keyword);
			// An index of 0 means it is already first, and -1 means no chapter matches, so neither
			// case moves anything.
			if (index > 0)
			{
				ChapterInfo inf = keywordChapterList[index];
				keywordChapterList.RemoveAt(index);
				keywordChapterList.Insert(0, inf);
			}
		}

		chapterArray = chapters["chapters"].AsArray;
		List<ChapterInfo> chapterList = new List<ChapterInfo>();
		for (int i = 0; i < chapterArray.Count; i++)
		{
			JSONNode chapter = chapterArray[i];
			ChapterInfo chapterInfo = ChapterInfo.ParseChapterInfo(levelInfos, chapter);
			if (chapterInfo != null)
			{
				chapterList.Add(chapterInfo);
			}
		}

		for (int i = 0; i < keywordChapterList.Count; i++)
		{
			ChapterInfo chapter = keywordChapterList[i];
			int chapterIndex;
			// The first two keyword chapters go in front, then each later one follows a regular
			// chapter. For keyword chapters k0 to k3 and regular chapters c0 to c2, the order
			// becomes k0, k1, c0, k2, c1, k3, c2.
			if (i < 2)
			{
				chapterIndex = i;
			}
			else
			{
				chapterIndex = (i - 1) * 2 + 1;
			}

			// When there are too few regular chapters, the remaining keyword chapters are appended
			// at the end.
			if (chapterIndex < chapterList.Count)
			{
				chapterList.Insert(chapterIndex, chapter);
			}
			else
			{
				chapterList.Add(chapter);
			}
		}

		for (int i = 0; i < chapterList.Count; i++)
		{
			ChapterInfo chapterInfo = chapterList[i];
			chapterInfo.Id = i + 1;
			chapterInfos[chapterInfo.Id] = chapterInfo;
		}

		ChapterCount = chapterInfos.Count;
	}

	/// <summary>
	/// 升级进度版本
	/// </summary>
	private void UpgradeRecordVersion()
	{
		recordVersion = ClientRecordVersion;
		PlayerPrefs.SetInt("record_version", ClientRecordVersion);
	}

	/// <summary>
	/// Reacts to the referral keyword only while the player is still at the start. A fresh player
	/// gets a full reload. A player still in chapter 1 with no chapter passed gets the persisted
	/// 1/2 swap instead.
	/// </summary>
	private void OnReferKeywordUpdate(string keyword)
	{
		// 检查是否能调整关卡顺序
		if (String.IsNullOrEmpty(keyword))
		{
			return;
		}

		// 游戏未开始
		if (!UserStrategy.HasEnteredLevel && CurrentLevel == 1 && CurrentChapter == 1 && PassedChapter == 0 && PassedLevel == 0)
		{
			AdjustKeywordChapter(AppStartBridge.Instance.ReferKeyword);
		}
		// 第一章第一关未通过，交换关卡顺序、重载关卡配置
		else if (CurrentChapter <= 1 && PassedChapter == 0)
		{
			PlayerPrefs.SetInt("need_swap_chapter", 1);
			LoadLevelConfig();
			// LoadLevelConfig subscribes this handler again, so it is removed after the reload.
			AppStartBridge.Instance.RemoveKeywordUpdateListener(OnReferKeywordUpdate);
		}
	}

	/// <summary>
	/// Swaps two chapter entries and rewrites their Id values, so each chapter's Id still matches
	/// its dictionary key.
	/// </summary>
	private void SwapChapter(int index1, int index2)
	{
		if (index1 == index2)
		{
			return;
		}

		ChapterInfo tmp = chapterInfos[index1];
		chapterInfos[index1] = chapterInfos[index2];
		chapterInfos[index2] = tmp;
		chapterInfos[index1].Id = index1;
		chapterInfos[index2].Id = index2;
	}

	/// <summary>
	/// Nothing is reloaded when chapter 1 already carries the keyword.
	/// </summary>
	public void AdjustKeywordChapter(string keyword)
	{
		// 调整引流章节顺序
		ChapterInfo firstChapter = chapterInfos[1];
		if (firstChapter.Keyword == keyword)
		{
			return;
		}

		// The listener is removed after reloading, which adds it again, so the reorder happens at
		// most once per session.
		LoadLevelConfig();
		AppStartBridge.Instance.RemoveKeywordUpdateListener(OnReferKeywordUpdate);
	}

	public void RecordNewModeLevel(int order)
	{
		NewModeCurrentLevel = order;
		PlayerPrefs.SetInt("new_mode_current_lvl", order);
		PlayerPrefs.Save();
	}

	public NewModeLevelInfo GetNewModeLevelInfo(int order)
	{
		// Returns null only when no new-mode config was loaded. An order that is not a key still
		// throws from the dictionary indexer.
		if (newModeLevelInfos.Count > 0)
		{
			return newModeLevelInfos[order];
		}
		return null;
	}

	/// <summary>
	/// Advances the player by one level. PassedLevel only rises while playing the first unpassed
	/// chapter. Finishing a chapter's last level moves to level 1 of the next chapter, and after
	/// the last chapter it wraps to chapter 1.
	/// </summary>
	public void Win()
	{
		// 记录已完成的关卡和章节
		if (CurrentChapter == (PassedChapter + 1) && PassedLevel < CurrentLevel)
		{
			PassedLevel = CurrentLevel;
			PlatformUtils.RecordMaxPassedLevel(GetDisplayLevel());
		}

		// 重选当前章节和
		if (CurrentLevel < chapterInfos[CurrentChapter].LevelList.Length)
		{
			CurrentLevel += 1;
		}
		else if (CurrentLevel == chapterInfos[CurrentChapter].LevelList.Length)
		{
			if (PassedChapter < CurrentChapter)
			{
				PassedChapter = CurrentChapter;
				PassedLevel = 0;
			}
			CurrentChapter += 1;
			if (CurrentChapter > ChapterCount)
			{
				CurrentChapter = 1;
			}
			else
			{
				// CurrentChapter has already been advanced, so the title recorded is the one for
				// the chapter just entered. The wrap to chapter 1 records nothing.
				PlatformUtils.RecordNextChapterTitle(GetNextChapterTitle());
			}
			CurrentLevel = 1;
			//每通过一章时更新
			UserStrategy.RecordLeftClueCount(UserStrategy.GetCurChapterClueCount());
		}

		Save();
	}

	/// <summary>
	/// Writes the four progress keys. NewModeCurrentLevel is stored separately by
	/// RecordNewModeLevel.
	/// </summary>
	private void Save()
	{
		PlayerPrefs.SetInt("current_lvl", CurrentLevel);
		PlayerPrefs.SetInt("current_chapter", CurrentChapter);
		PlayerPrefs.SetInt("passed_lvl", PassedLevel);
		PlayerPrefs.SetInt("passed_chapter", PassedChapter);

		PlayerPrefs.Save();
	}

	public void SetCurrentLevel(int chapterOrder, int levelOrder)
	{
		// The chapter is set first, and each value is written to PlayerPrefs only when it changes.
		SetCurrentChapter(chapterOrder);
		if (CurrentLevel != levelOrder)
		{
			CurrentLevel = levelOrder;
			PlayerPrefs.SetInt("current_lvl", CurrentLevel);
			PlayerPrefs.Save();
		}
	}

	public void SetCurrentChapter(int chapterOrder)
	{
		if (CurrentChapter != chapterOrder)
		{
			CurrentChapter = chapterOrder;
			PlayerPrefs.SetInt("current_chapter", CurrentChapter);
			PlayerPrefs.Save();
		}
	}

	public GameLevel GetLevel(ChapterInfo chapterInfo, LevelInfo levelInfo)
	{
		return GameLevel.LoadLevel(chapterInfo, levelInfo);
	}

	public GameSession CreateSession(ChapterInfo chapterInfo, LevelInfo levelInfo)
	{
		return new GameSession(GetLevel(chapterInfo, levelInfo));
	}

	public ChapterInfo GetCurrentChapter()
	{
		return GetChapter(CurrentChapter);
	}

	/// <summary>
	/// A chapter number above the count is clamped to the last chapter. Numbers of 0 or below are
	/// not clamped.
	/// </summary>
	public ChapterInfo GetChapter(int chapter)
	{
		if (chapter > chapterInfos.Count)
		{
			return chapterInfos[chapterInfos.Count];
		}
		return chapterInfos[chapter];
	}

	public LevelInfo GetLevelInfo(ChapterInfo chapterInfo, int levelOrder)
	{
		// An out-of-range levelOrder falls back to the chapter's last level. levelOrder is
		// 1-based.
		if (levelOrder > 0 && levelOrder <= chapterInfo.LevelList.Length)
		{
			return chapterInfo.LevelList[levelOrder - 1];
		}
		return chapterInfo.LevelList[chapterInfo.LevelList.Length - 1];
	}

	public LevelInfo GetCurrentLevelInfo()
	{
		return GetLevelInfo(GetChapter(CurrentChapter), CurrentLevel);
	}

	public int GetDisplayLevel()
	{
		//获取当前关卡显示给玩家看的关卡
		return (CurrentChapter - 1) * 10 + CurrentLevel;
	}

	public int GetPassedDisplayLevel()
	{
		return PassedChapter * 10 + PassedLevel;
	}

	public string GetNextChapterTitle()
	{
		ChapterInfo chapterInfo = GetCurrentChapter();
		if (chapterInfo != null)
		{
			return chapterInfo.Title;
		}
		return String.Empty;
	}

	// 新模式
	public NewModeGameSession CreateNewModeSession(NewModeLevelInfo levelInfo)
	{
		return new NewModeGameSession(GetNewModeLevel(levelInfo));
	}

	public NewModeGameLevel GetNewModeLevel(NewModeLevelInfo levelInfo)
	{
		return NewModeGameLevel.LoadLevel(levelInfo);
	}

	/// <summary>
	/// Keyed by chapter Id from 1 to ChapterCount, and rebuilt on each config load.
	/// </summary>
	public Dictionary<int, ChapterInfo> chapterInfos = new Dictionary<int, ChapterInfo>();

	public Dictionary<int, LevelInfo> levelInfos = new Dictionary<int, LevelInfo>();

	/// <summary>
	/// Keyed by new-mode order starting at 1.
	/// </summary>
	public Dictionary<int, NewModeLevelInfo> newModeLevelInfos = new Dictionary<int, NewModeLevelInfo>();

	private int keywordChapterCount;

	private int recordVersion;

	private int needSwapChapter;

	/// <summary>
	/// Any stored record version below this value is upgraded at startup.
	/// </summary>
	private const int ClientRecordVersion = 2;
}


/// <summary>
/// 游戏钱包管理
/// </summary>
public class WalletManager
{
	/// <summary>
	/// 实例
	/// </summary>
	private static WalletManager _instance;

	/// <summary>
	/// 金币数量
	/// </summary>
	public int Coins { get; private set; }

	/// <summary>
	/// Public costs and limits shared with callers. Hearts refill at a rate of one per
	/// HeartAutoFillSeconds.
	/// </summary>
	public const int EnergyCost = 200;
	public const int HintCost = 100;
	public const int MoreTimeCoins = 200;
	public const int MaxHeartCount = 5;
	private const int HeartAutoFillSeconds = 600; // 10 min

	private WalletManager()
	{
		// 对于上一版本未设置过值的情况，手动更改标记（避免老用户金币变化）
		CheckNewUser();

		Coins = PlayerPrefs.GetInt("wm_coins", RewardManager.GetDefaultCoins());
		// Assigning through the Hearts and StartCountDownTime setters fires the change event and
		// starts the countdown if a timer was saved.
		Hearts = PlayerPrefs.GetInt("wm_hearts", MaxHeartCount);
		HeartsInfinite = CPlayerPrefs.GetBool("wm_hearts_infinite", false);
		StartCountDownTime = PlayerPrefs.GetInt("wm_cdt");

		// Hearts earned while the app was closed are credited here from the saved timestamp.
		if (Hearts < MaxHeartCount)
		{
			AutoFillHearts();
		}
	}

	/// <summary>
	/// 单例
	/// </summary>
	public static WalletManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WalletManager();
			}
			return _instance;
		}
	}

	private int hearts;

	/// <summary>
	/// 体力值
	/// </summary>
	public int Hearts
	{
		get
		{
			return hearts;
		}
		// Fires EnergyChangeEvent and records the value only when the count actually changes.
		private set
		{
			if (value != hearts)
			{
				hearts = value;
				GameEvents.EnergyChangeEvent.Invoke(hearts);
				PlatformUtils.RecordHearts(hearts);
			}
		}
	}

	/// <summary>
	/// 体力无限
	/// </summary>
	public bool HeartsInfinite { get; set; }

	private int startCountDownTime;

	/// <summary>
	/// 最后一个体力倒计时的启动时间戳
	/// </summary>
	public int StartCountDownTime
	{
		get
		{
			return startCountDownTime;
		}
		// A positive timestamp starts the "wmengy" countdown for the rest of the current interval,
		// and zero or less stops it. Example: start 1000, now 1300, gives 1000 + 600 - 1300 = 300
		// seconds left.
		private set
		{
			if (value == startCountDownTime)
			{
				return;
			}
			startCountDownTime = value;

			if (startCountDownTime > 0)
			{
				int now = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
				int remainSeconds = StartCountDownTime + HeartAutoFillSeconds - now;
				CountDownCenter.DefaultCenter.StartCountDown(
						remainSeconds, "wmengy", OnEnergyCountDownUpdate);
			}
			else
			{
				CountDownCenter.DefaultCenter.StopCountDown("wmengy");
			}
		}
	}

	/// <summary>
	/// Runs its body only once per install, guarded by the chk_hfc_enable flag. A player already
	/// past chapter 1 level 1 is treated as existing and has coin-costing hints disabled.
	/// </summary>
	private void CheckNewUser()
	{
		//
		//检查老用户标记，如果没有值则根据进度情况设置一个
		//
		if (!CPlayerPrefs.GetBool("chk_hfc_enable", false))
		{
			int currentLevel = PlayerPrefs.GetInt("current_lvl", 1);
			int currentChapter = PlayerPrefs.GetInt("current_chapter", 1);

			if (currentChapter > 1 || (currentChapter == 1 && currentLevel > 1))
			{
				//老用户，进度超过第一章第一小关
				UserStrategy.SetHintCostCoinEnable(false);
			}
			else
			{
				//新用户
				UserStrategy.SetHintCostCoinEnable(true);
			}

			CPlayerPrefs.SetBool("chk_hfc_enable", true);
			CPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Every countdown tick forwards the seconds and then tries a refill, which only credits hearts
	/// once a full interval has passed.
	/// </summary>
	private void OnEnergyCountDownUpdate(int seconds)
	{
		GameEvents.EnergyCountDownChangeEvent.Invoke(seconds);
		AutoFillHearts();
	}

	/// <summary>
	/// 增加体力数
	/// </summary>
	public void AddHearts(int count)
	{
		// Adding does not start the timer. The timer is cleared once the count reaches the
		// maximum.
		Hearts += count;
		// 体力最大值
		if (Hearts >= MaxHeartCount)
		{
			Hearts = MaxHeartCount;
			StartCountDownTime = 0;
		}
		Save();
	}

	/// <summary>
	/// 恢复体力值到上限
	/// </summary>
	public void RefillHearts()
	{
		Hearts = MaxHeartCount;
		StartCountDownTime = 0;
		Save();
	}

	/// <summary>
	/// 消耗一个体力点
	/// 返回消耗后剩余体力数
	/// </summary>
	public int ConsumeHeart()
	{
		// With infinite hearts nothing is deducted or saved.
		if (Instance.IsHeartsInfinite())
		{
			return Hearts;
		}

		// The refill timer starts at the moment the count first drops below the maximum.
		if (IsHeartsFull())
		{
			StartCountDownTime = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
		}

		Hearts -= 1;
		Save();
		return Hearts;
	}

	/// <summary>
	/// 检查体力是否已满
	/// </summary>
	public bool IsHeartsFull()
	{
		return Hearts >= MaxHeartCount;
	}

	/// <summary>
	/// 自动恢复体力
	/// </summary>
	public void AutoFillHearts()
	{
		if (Hearts == MaxHeartCount)
		{
			return;
		}

		int now = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
		int elapsedTime = now - StartCountDownTime;

		if (elapsedTime < HeartAutoFillSeconds)
		{
			return;
		}

		int count = elapsedTime / HeartAutoFillSeconds;
		Hearts += count;
		// Advancing the start by whole intervals only keeps the partial interval, so the next
		// heart is not delayed.
		StartCountDownTime += count * HeartAutoFillSeconds;

		// Reaching the maximum clears the timestamp, which also stops the countdown through the
		// setter.
		if (Hearts >= MaxHeartCount)
		{
			Hearts = MaxHeartCount;
			StartCountDownTime = 0;
		}

		if (StartCountDownTime > 0)
		{
			int remainSeconds = StartCountDownTime + HeartAutoFillSeconds - now;
			CountDownCenter.DefaultCenter.StartCountDown(
					remainSeconds, "wmengy", OnEnergyCountDownUpdate);
		}
		else
		{
			CountDownCenter.DefaultCenter.StopCountDown("wmengy");
		}

		Save();
	}

	/// <summary>
	/// 设置体力为无限
	/// </summary>
	public void SetHeartsInfinite()
	{
		HeartsInfinite = true;
		Save();
		// Hearts itself does not change, so its setter would not fire. The event is raised here so
		// listeners see the infinite state.
		GameEvents.EnergyChangeEvent.Invoke(Hearts);
	}

	/// <summary>
	/// 增加金币数量
	/// </summary>
	public void AddCoins(int coins)
	{
		// There is no lower bound here, so a negative amount from ConsumeCoins is applied as is.
		Coins += coins;

		GameEvents.CoinChangeEvent.Invoke(Coins);

		Save();
	}

	/// <summary>
	/// 花费金币
	/// </summary>
	public void ConsumeCoins(int coins)
	{
		AddCoins(-coins);
	}

	private void Save()
	{
		PlayerPrefs.SetInt("wm_coins", Coins);
		PlayerPrefs.SetInt("wm_hearts", Hearts);
		CPlayerPrefs.SetBool("wm_hearts_infinite", HeartsInfinite);
		PlayerPrefs.SetInt("wm_cdt", StartCountDownTime);
		PlayerPrefs.Save();
	}

	public bool IsHeartsInfinite()
	{
		// Hearts count as infinite if either the stored flag or the timed UserStrategy grant is
		// active.
		return HeartsInfinite || UserStrategy.IsInfiniteLifeTime();
	}

	public int GetHeartCountingTimeLeft()
	{
		//
		//获取下次自动恢复体力的倒计时
		//
		int now = Utils.TimeUtil.GetCurrentServerUnixTimeStamp();
		// This is only meaningful while a countdown runs. When StartCountDownTime is 0, the result
		// is 600 minus the current timestamp.
		return StartCountDownTime + HeartAutoFillSeconds - now;
	}
}
