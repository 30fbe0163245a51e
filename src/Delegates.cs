/*
 * Declares the callback signatures through which results are handed back to listeners: friend and
 * leaderboard lists, a login outcome, loaded tiles, Obb progress, offer-wall rewards and a chosen
 * currency.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public delegate void FacebookFriendHandler(List<Friend> friends);

    public delegate void FacebookLoginHandler(FacebookLoginStatus status, string id);

    public delegate void FightFriendHandler(FriendTileInfo info);

    public delegate void GetLeaderboardHandler(LeaderboardUser player, List<LeaderboardUser> users);

    public delegate void LoadedNodeTileHandler(TrainingNodeTile tile);

    public delegate void LoadedSponsorTileHandler(SponsorRewardTile tile);

    /// <summary>
    /// The WWW object travels alongside the status and progress, so a listener can inspect the
    /// request itself as well as the float progress.
    /// </summary>
    public delegate void ObbProgressHandler(ObbStatus status, float progress, WWW www);

    public delegate void OfferWallCallback(Reward reward);

    public delegate void OpenCurrencyHandler(CurrencyType type);
}
