/*
 * Declares contracts for game objects: items with an Id, items that run a transition and then call
 * back, selectable tiles, map nodes that can show a friend profile, experience bars that animate
 * with a completion callback, opponents, spendable items, and objects taking a position and
 * look-at point.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public interface ICampaignable
    {
        void ApplyCampaign(StockCampaign campaign);
    }

    public interface IExpBar
    {
        int Exp { get; }

        void AwardExpToFighter(int exp);
        void Refresh();
        void AnimateExp(int exp, Action callback);
        void StopAnimating();
    }

    public interface IGameData
    {
        string Id { get; }
    }

    public interface ILateUpdate
    {
        void SetPosition(Vector3 position);
        void SetLookAt(Vector3 lookAt);
    }

    /// <summary>
    /// ITile already inherits IGameData and ITransitionable, so naming them again adds no members.
    /// A single Id and a single Transition implementation satisfy all three.
    /// </summary>
    public interface IMapNodeItem : IGameData, ITransitionable, ITile
    {
        bool HasFriend { get; }

        void SetFriendHandler(Action<StoryFriendProfile> onFriend);
        void ShowFriend(StoryFriendProfile friendProfile);
        void HideFriend();
        void PlayLockedAnimation();
    }

    public interface IOpponent
    {
        string Version    { get; }
        int    VersionInt { get; }
        string UserId     { get; }
        string Username   { get; }
        string FighterId  { get; }
    }

    public interface ISpendable
    {
        string Name { get; }
        Cost   Cost { get; }
    }

    /// <summary>
    /// A tile has its own Id through IGameData and also exposes a separate IGameData through Data.
    /// </summary>
    public interface ITile : IGameData, ITransitionable
    {
        GameObject    RootObject { get; }
        RectTransform Root       { get; }
        IGameData     Data       { get; }

        void Refresh();
        void Initialise(IGameData data, int index);
        void SetParent(RectTransform parent, Rect position);
        void SetSelectedHandler(Action<ITile> onSelected);
        void ToggleInteractable(bool state);
        void ToggleButton(bool state);
        void ToggleHighlighted(bool state);
        void ToggleSelected(bool state);
        void ToggleLocked(bool state);
        void ToggleEmpty(bool state);
    }

    public interface ITopBar
    {
        void UpdateFields();
        void EnableTutorialMode();
    }

    public interface ITransitionable
    {
        void Transition(TransitionType type, TransitionDirection direction, Action callback);
    }
}
