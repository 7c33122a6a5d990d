/*
 * A lazily created singleton that passes leaderboard and achievement calls straight to
 * UM_GameServiceManager. Initialize runs once, when Instance first creates the singleton, so the
 * connection is made before any call made through Instance goes out.
 */
using PelbeLor.Library.Unity;

namespace PelbeLor
{
    /// <summary>
    /// Leaderboards and achievements, over the platform's game service.
    /// </summary>
    public class GameServiceManager : TMonoSingleton<GameServiceManager>
    {
        #region Fields
        private bool m_isConnected = false;
        #endregion

        public override void Initialize()
        {
            // The flag keeps a repeated Initialize call from connecting again.
            if (m_isConnected)
            {
                return;
            }
            UM_GameServiceManager.Connect();
            m_isConnected = true;
        }

        public void ShowLeaderBoardsUI()
        {
            UM_GameServiceManager.ShowLeaderBoardsUI();
        }

        public void ShowAchivmentsUI()
        {
            UM_GameServiceManager.ShowAchievementsUI();
        }

        public void SubmitScore(string leaderboardId, long score)
        {
            UM_GameServiceManager.SubmitScore(leaderboardId, score);
        }

        public void IncrementAchievement(string achievementId, float percent)
        {
            UM_GameServiceManager.IncrementAchievement(achievementId, percent);
        }
    }
}
