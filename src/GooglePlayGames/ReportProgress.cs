using System;
namespace GooglePlayGames
{
    /// <summary>
    /// Report progress for an AchievementStep.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
