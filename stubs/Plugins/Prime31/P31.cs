// Plain stand-in of Prime31's analytics namespace P31.Analytics.MMAF, which the game's login and
// friend dialogs import: the game uses nothing of it, so it holds only this placeholder.
namespace P31.Analytics.MMAF
{
    internal static class AnalyticsNamespace
    {
    }
}
