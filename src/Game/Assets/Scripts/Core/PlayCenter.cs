/*
 * Static front for the Singleton<PGS> instance. Sign-in, score, achievement and event calls pass
 * straight through. Each Show method first checks IsSignedIn and, when the player is signed out,
 * calls SignIn instead of opening anything.
 */
using UnityEngine;
using CyreRa;

public static class PlayCenter
{
    public static void Authenticate()
    {
        Singleton<PGS>.Instance.SignIn();
    }
    public static void SignOut()
    {
        Singleton<PGS>.Instance.SignOut();
    }
    public static bool IsSignedIn()
    {
        return Singleton<PGS>.Instance.IsSignedIn();
    }
    
    public static void ShowAchievements()
    {
        if (Singleton<PGS>.Instance.IsSignedIn())
        {
            Singleton<PGS>.Instance.ShowAchievements();
        }
        else
        {
            // This branch only calls SignIn; it does not itself request the achievements screen
            // afterwards.
            Singleton<PGS>.Instance.SignIn();
        }

    }
    public static void ShowLeaderboards()
    {
        if (Singleton<PGS>.Instance.IsSignedIn())
        {
            Singleton<PGS>.Instance.ShowLeaderboards();
        }
        else
        {
            Singleton<PGS>.Instance.SignIn();
        }
    }
    public static void ShowLeaderboard(string leaderboardId)
    {
        if (Singleton<PGS>.Instance.IsSignedIn())
        {
            Singleton<PGS>.Instance.ShowLeaderboard(leaderboardId);
        }
        else
        {
            Singleton<PGS>.Instance.SignIn();
        }
    }
    public static void ShowMissions()
    {
        if (Singleton<PGS>.Instance.IsSignedIn())
        {
            // ShowMissions maps to the quest list call of PGS.
            Singleton<PGS>.Instance.ShowQuestList();
        }
        else
        {
            Singleton<PGS>.Instance.SignIn();
        }
    }
    /// <summary>
    /// Submit, increment and unlock calls make no sign-in check here, unlike the Show methods.
    /// </summary>
    public static void SubmitScore(string leaderboardId, long score)
    {
        Singleton<PGS>.Instance.SubmitScore(leaderboardId, score);
    }
    public static void IncrementAchievement(string achievementId, int numSteps)
    {
        Singleton<PGS>.Instance.IncrementAchievement(achievementId, numSteps);
    }
    public static void UnlockAchievement(string achievementId)
    {
        Singleton<PGS>.Instance.UnlockAchievement(achievementId);
    }
    public static void IncrementEvent(string eventId, int numSteps)
    {
        Singleton<PGS>.Instance.IncrementEvent(eventId, numSteps);
    }
}
