/*
 * Serializable record of player progress and identity: lives and their timestamps, rating and
 * invite tracking, unlocked levels, per-level results and time boosts. A new record starts with 5
 * boosts, level 1 unlocked and empty identity strings.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class UserProfileData
{
    public int heartsNum;
    public long lastHeartTime, lastInviteTime;
    public int lastLevelPlayed;
    public bool unlimitedLives = false;
    public int gamesCompleted;
    public int lastRateGame;
    public bool rated = false;

    public int attemptsOnLastLevel = 0;

    public int androidUniquePushID;

    public string userId = string.Empty;
    public string userName = string.Empty;
    public string userSurname = string.Empty;
    public string avatar = string.Empty;

    public int timeBoostsNum = 5;

    public int lastLevelUnlocked = 1;

    public List<string> resultsAndStars = new List<string>();

    public string lastVersionHash = string.Empty;
}
