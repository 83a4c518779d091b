/*
 * Turns end-of-game results into platform achievements through Unity's Social API, and logs each
 * milestone reached to analytics. While the component is enabled, gameMode follows the
 * UIManager.OnGameModeChanged event. CompleteAchivements reads gameMode to pick either a score
 * table or the level and star table. Each match calls UnlockAchievement, which reports 100%
 * progress only when storage has no entry under that achievement ID. When the platform confirms
 * success it saves a bool under that ID, so later matches skip the report. OpenAchievements shows
 * the platform achievement UI, or calls the leaderboard manager's Activate when the local user is
 * not authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsManager : MonoBehaviour 
{
	private bool[] managerState;

	/// <summary>
	/// Stays 1 until the first mode-change event. Values 1 and 2 select the two score tables and 3
	/// selects the level and star table; any other value leaves only the games-played checks.
	/// </summary>
	private int gameMode = 1;	
	/// <summary>
	/// Index n pairs with achievement number n+1 in UnlockAchievement. Indices 0–5 are
	/// games-played, 6–11 are mode 1 scores, 12–17 are mode 2 scores, and 18–47 are three per level
	/// for levels 1–10 in mode 3.
	/// </summary>
	private string[] achievementIDs = new string[] {
		"ACHIEVEMENT_ID_01", "ACHIEVEMENT_ID_02",
		"ACHIEVEMENT_ID_03", "ACHIEVEMENT_ID_04",
		"ACHIEVEMENT_ID_05", "ACHIEVEMENT_ID_06",
		"ACHIEVEMENT_ID_07", "ACHIEVEMENT_ID_08",
		"ACHIEVEMENT_ID_09", "ACHIEVEMENT_ID_10",
		"ACHIEVEMENT_ID_11", "ACHIEVEMENT_ID_12",
		"ACHIEVEMENT_ID_13", "ACHIEVEMENT_ID_14",
		"ACHIEVEMENT_ID_15", "ACHIEVEMENT_ID_16",
		"ACHIEVEMENT_ID_17", "ACHIEVEMENT_ID_18",
		"ACHIEVEMENT_ID_19", "ACHIEVEMENT_ID_20",
		"ACHIEVEMENT_ID_21", "ACHIEVEMENT_ID_22",
		"ACHIEVEMENT_ID_23", "ACHIEVEMENT_ID_24",
		"ACHIEVEMENT_ID_25", "ACHIEVEMENT_ID_26",
		"ACHIEVEMENT_ID_27", "ACHIEVEMENT_ID_28",
		"ACHIEVEMENT_ID_29", "ACHIEVEMENT_ID_30",
		"ACHIEVEMENT_ID_31", "ACHIEVEMENT_ID_32",
		"ACHIEVEMENT_ID_33", "ACHIEVEMENT_ID_34",
		"ACHIEVEMENT_ID_35", "ACHIEVEMENT_ID_36",
		"ACHIEVEMENT_ID_37", "ACHIEVEMENT_ID_38",
		"ACHIEVEMENT_ID_39", "ACHIEVEMENT_ID_40",
		"ACHIEVEMENT_ID_41", "ACHIEVEMENT_ID_42",
		"ACHIEVEMENT_ID_43", "ACHIEVEMENT_ID_44",
		"ACHIEVEMENT_ID_45", "ACHIEVEMENT_ID_46",
		"ACHIEVEMENT_ID_47", "ACHIEVEMENT_ID_48"
	};

	void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled manager stops tracking mode changes.
		UIManager.OnGameModeChanged += OnGameModeChanged;
	}

	void OnDisable()
	{
		UIManager.OnGameModeChanged -= OnGameModeChanged;
	}

	void OnGameModeChanged(int _mode)
	{
		gameMode = _mode;
	}

	void Awake()
	{
	}

	public void OpenAchievements()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			Manager.instance.leaderboardManager.Activate();
		}
	}

	
	/// <summary>
	/// Game counts use equality, so games == 10 matches index 1 and games == 11 matches nothing.
	/// Scores use &gt;=, so one call can hit several: a score of 55 in mode 1 reaches indices 6–9
	/// (numbers 7–10).
	/// </summary>
	public void CompleteAchivements(int score, int games, int level, int stars)
	{
		if(games == 1) UnlockAchievement(achievementIDs[0], 1);
		if(games == 10) UnlockAchievement(achievementIDs[1], 2);
		if(games == 100) UnlockAchievement(achievementIDs[2], 3);
		if(games == 500) UnlockAchievement(achievementIDs[3], 4);
		if(games == 1000) UnlockAchievement(achievementIDs[4], 5);
		if(games == 5000) UnlockAchievement(achievementIDs[5], 6);
		
		if(gameMode == 1)
		{
			if(score >= 10) UnlockAchievement(achievementIDs[6], 7);
			if(score >= 20) UnlockAchievement(achievementIDs[7], 8);
			if(score >= 30) UnlockAchievement(achievementIDs[8], 9);
			if(score >= 50) UnlockAchievement(achievementIDs[9], 10);
			if(score >= 75) UnlockAchievement(achievementIDs[10], 11);
			if(score >= 100) UnlockAchievement(achievementIDs[11], 12);
		}
		else if(gameMode == 2)
		{
			if(score >= 10) UnlockAchievement(achievementIDs[12], 13);
			if(score >= 20) UnlockAchievement(achievementIDs[13], 14);
			if(score >= 30) UnlockAchievement(achievementIDs[14], 15);
			if(score >= 50) UnlockAchievement(achievementIDs[15], 16);
			if(score >= 75) UnlockAchievement(achievementIDs[16], 17);
			if(score >= 100) UnlockAchievement(achievementIDs[17], 18);
		}
		else if(gameMode == 3)
		{
			// Level L uses indices 18+3(L−1) to 20+3(L−1); level 4 gives 27, 28 and 29. The first
			// two checks add up, and the third needs exactly 3 stars, so 2 stars on level 4
			// reaches 27 and 28.
			if(level == 1) // level 1
			{
				if(stars >= 1) UnlockAchievement(achievementIDs[18], 19);
				if(stars >= 2) UnlockAchievement(achievementIDs[19], 20);
				if(stars == 3) UnlockAchievement(achievementIDs[20], 21);
			}
			else if(level == 2) // level 2
			{
				if(stars >= 1) UnlockAchievement(achievementIDs[21], 22);
				if(stars >= 2) UnlockAchievement(achievementIDs[22], 23);
				if(stars == 3) UnlockAchievement(achievementIDs[23], 24);
			}
			else if(level == 3) // level 3
			{
				if(stars >= 1) UnlockAchievement(achievementIDs[24], 25);
				if(stars >= 2) UnlockAchievement(achievementIDs[25], 26);
				if(stars == 3) UnlockAchievement(achievementIDs[26], 27);
			}
			else if(level == 4) // level 4
			{
				if(stars >= 1) UnlockAchievement(achievementIDs[27], 28);
				if(stars >= 2) UnlockAchievement(achievementIDs[28], 29);
				if(stars == 3) UnlockAchievement(achievementIDs[29], 30);
			}
			else if (level == 5) // level 5
            {
				if(stars >= 1) UnlockAchievement(achievementIDs[30], 31);
				if(stars >= 2) UnlockAchievement(achievementIDs[31], 32);
				if(stars == 3) UnlockAchievement(achievementIDs[32], 33);
            }
			else if(level == 6) // level 6
			{
				if(stars >= 1) UnlockAchievement(achievementIDs[33], 34);
				if(stars >= 2) UnlockAchievement(achievementIDs[34], 35);
				if(stars == 3) UnlockAchievement(achievementIDs[35], 36);
			}
            else if(level == 7) // level 7
            {
				if(stars >= 1) UnlockAchievement(achievementIDs[36], 37);
				if(stars >= 2) UnlockAchievement(achievementIDs[37], 38);
				if(stars == 3) UnlockAchievement(achievementIDs[38], 39);
            }
            else if(level == 8) // level 8
            {
				if(stars >= 1) UnlockAchievement(achievementIDs[39], 40);
				if(stars >= 2) UnlockAchievement(achievementIDs[40], 41);
				if(stars == 3) UnlockAchievement(achievementIDs[41], 42);
            }
            else if(level == 9) // level 9
            {
				if(stars >= 1) UnlockAchievement(achievementIDs[42], 43);
				if(stars >= 2) UnlockAchievement(achievementIDs[43], 44);
				if(stars == 3) UnlockAchievement(achievementIDs[44], 45);
            }
			else if(level == 10) // level 10
			{
				if(stars >= 1) UnlockAchievement(achievementIDs[45], 46);
				if(stars >= 2) UnlockAchievement(achievementIDs[46], 47);
				if(stars == 3) UnlockAchievement(achievementIDs[47], 48);
			}
		}
	}

	/// <summary>
	/// The report runs asynchronously. If it fails, no bool is saved, so the next matching call
	/// tries again. The analytics event, e.g. "Achievement_7", is logged on every call, whether or
	/// not a report was sent.
	/// </summary>
	void UnlockAchievement(string _achievementId, int _achievementNumber)
	{
		// An empty ID skips the platform report, but the analytics log below still runs.
		if(_achievementId != string.Empty)
		{
			if(!Manager.instance.storageManager.HasBool(_achievementId)) 
			{
				Social.ReportProgress(_achievementId, 100f, (bool success) =>
				{
					if(success)
					{
						Manager.instance.storageManager.SaveBool(_achievementId, true);
					}
				});
			}
		}

		Manager.instance.analyticsManager.LogEvent("Achievement_" + _achievementNumber);
	}
}
