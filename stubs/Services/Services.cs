// Stand-ins for Google Analytics (logs each hit), the app store's billing (answers unpaid:
// buying fails, nothing is owned, restore restores nothing; only a test's own call marks a
// product paid) and the game service (leaderboards and achievements: shows nothing, logs and
// keeps what was submitted).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleAnalytics
{
    public static class Client
    {
        public static void SendEventHit(string category, string action, string label, long value = 0)
        {
            Debug.Log("Analytics: " + category + "/" + action + "/" + label + "/" + value);
        }
    }
}

public static class UM_InAppPurchaseManager
{
    static readonly HashSet<string> s_paid = new HashSet<string>();

    public static event Action<string, bool> OnPurchaseFinished;
    public static event Action OnRestoreFinished;

    public static void Purchase(string productId)
    {
        bool isPaid = s_paid.Contains(productId);
        Debug.Log("Billing: purchase " + productId + (isPaid ? ": paid" : ": not paid"));
        if (OnPurchaseFinished != null)
            OnPurchaseFinished(productId, isPaid);
    }

    public static bool IsProductPurchased(string productId)
    {
        return s_paid.Contains(productId);
    }

    public static void RestorePurchases()
    {
        Debug.Log("Billing: restore " + s_paid.Count + " product(s)");
        if (OnRestoreFinished != null)
            OnRestoreFinished();
    }

    // For a test's own call only: the store then answers that this product was paid.
    public static void MarkPaidForTest(string productId)
    {
        s_paid.Add(productId);
    }

    internal static void Reset()
    {
        s_paid.Clear();
        OnPurchaseFinished = null;
        OnRestoreFinished = null;
    }
}

public static class UM_GameServiceManager
{
    public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    public static readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();

    public static void Connect() { Debug.Log("Game service: connect"); }
    public static void ShowLeaderBoardsUI() { Debug.Log("Game service: show leaderboards"); }
    public static void ShowAchievementsUI() { Debug.Log("Game service: show achievements"); }

    public static void SubmitScore(string leaderboardId, long score)
    {
        Scores[leaderboardId] = score;
        Debug.Log("Game service: score " + score + " to " + leaderboardId);
    }

    public static void IncrementAchievement(string achievementId, float percent)
    {
        float done;
        Achievements.TryGetValue(achievementId, out done);
        Achievements[achievementId] = Math.Min(100, done + percent);
        Debug.Log("Game service: achievement " + achievementId + " +" + percent + "%");
    }

    internal static void Reset()
    {
        Scores.Clear();
        Achievements.Clear();
    }
}
