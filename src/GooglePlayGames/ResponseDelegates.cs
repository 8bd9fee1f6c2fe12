using System;

namespace GooglePlayGames
{
    // File common to all platforms
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
