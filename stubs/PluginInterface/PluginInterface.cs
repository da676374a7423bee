// Stand-in for the maker's native plug-in layer (ads, analytics, sign-in and game services, billing
// and the device): nothing is reached; each service prints what it would do.
using System;
using System.Collections.Generic;

public static class PluginInterface
{
    public static Native NativeInstance { get; private set; } = new Native();
    public static UnityAds UnityAdsInstance { get; private set; } = new UnityAds();
    public static GoogleAnalytics GoogleAnalyticsInstance { get; private set; } = new GoogleAnalytics();
    public static GameServices GameServicesInstance { get; private set; } = new GameServices();
    public static Billing BillingInstance { get; private set; } = new Billing();

    // Tests: fresh services.
    public static void Reset()
    {
        NativeInstance = new Native();
        UnityAdsInstance = new UnityAds();
        GoogleAnalyticsInstance = new GoogleAnalytics();
        GameServicesInstance = new GameServices();
        BillingInstance = new Billing();
    }

    public class Native
    {
        readonly HashSet<string> installed = new HashSet<string>();

        // Tests: the device has this app.
        public void MarkAppInstalled(string package) => installed.Add(package);

        public bool IsAppInstalled(string package, string appId) => installed.Contains(package);

        public void OpenStoreToRate() => Console.WriteLine("Native: open the store page to rate the game");

        public void RequestNotificationPermission() => Console.WriteLine("Native: ask permission to send notifications");
    }

    public class UnityAds
    {
        public event Action<string> OnVideoWatched;

        // The video plays out at once.
        public void ShowVideo(string placement)
        {
            Console.WriteLine("Ads: video watched, placement " + placement);
            OnVideoWatched?.Invoke(placement);
        }
    }

    public class GoogleAnalytics
    {
        public void LogPageView(string page) => Console.WriteLine("Analytics: page view " + page);

        public void LogEvent(string category, string action, string label, long value) =>
            Console.WriteLine($"Analytics: event {category} / {action} / {label} / {value}");
    }

    public class GameServices
    {
        public string[] leaderBoardList = { "leaderboard.score", "leaderboard.cows", "leaderboard.medieval", "leaderboard.pumpkins" };
        readonly Dictionary<string, long> best = new Dictionary<string, long>();
        readonly List<string> achievements = new List<string>();

        public void UpdateLeaderboard(string id, long score)
        {
            if (!best.TryGetValue(id, out long old) || score > old)
            {
                best[id] = score;
            }
        }

        public long GetLeaderboardScore(string id) => best.TryGetValue(id, out long score) ? score : 0;

        public void UnlockAchievement(string achievementId)
        {
            if (!achievements.Contains(achievementId))
            {
                achievements.Add(achievementId);
                Console.WriteLine("GameServices: achievement unlocked " + achievementId);
            }
        }

        public bool IsAchievementUnlocked(string id) => achievements.Contains(id);

        public void ShowLeaderboards()
        {
            foreach (string id in leaderBoardList)
            {
                Console.WriteLine($"GameServices: leaderboard {id}: {GetLeaderboardScore(id)}");
            }
        }

        public void ShowAchievements() => Console.WriteLine("GameServices: achievements unlocked: " + string.Join(", ", achievements));
    }

    public class Billing
    {
        bool answerPaid;

        // Tests: later purchases answer paid.
        public void SetAnswerPaid(bool paid) => answerPaid = paid;

        public void RestorePurchases() => Console.WriteLine("Billing: no purchases to restore");

        public void Purchase(string productId, Action<bool> onDone)
        {
            Console.WriteLine($"Billing: purchase {productId}: " + (answerPaid ? "paid" : "not paid"));
            onDone(answerPaid);
        }
    }
}
