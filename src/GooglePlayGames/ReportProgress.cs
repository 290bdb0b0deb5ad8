/*
 * Reports a double progress value for an id and answers through an Action<bool> callback.
 */
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
