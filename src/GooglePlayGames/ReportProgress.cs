/*
 * Delegate shape for reporting a progress value for an id, with a bool-taking callback.
 */
using System;
namespace GooglePlayGames
{
	internal delegate void ReportProgress (string id, double progress, Action<bool> callback);
}
