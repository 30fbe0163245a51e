/*
 * Builds a ChallengeableUser from an existing FighterProfile instead of server JSON, and loads its
 * picture. MakeRandom fills every user field and then runs OnDeserialised to build the
 * UserProfile. IsValid checks that the result has ids, a fighter and a current story entry.
 * Pictures come from the fighter's mugshot or, for users with a Facebook id, from Facebook, and
 * each kind is cached in its own sprite field after the first load.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class StoryFriendProfile : ChallengeableUser
    {
        Sprite m_Mugshot;
        Sprite m_Avatar;

        /// <summary>
        /// profile.User must already be set, since the username is taken from it; the user id is
        /// fixed at "-1".
        /// </summary>
        public void MakeRandom(FighterProfile profile)
        {
            Version = Application.version;
            Visibility = VisibilityStatus.Online;
            Availability = UserAvailability.Online;
            Status = PlayerStatus.InGym;
            IsOnline = true;
            UserId = "-1";
            FighterId = profile.Id;
            Username = profile.User.Name;
            FacebookId = string.Empty;
            Fighter = profile;
            Bobbles = BobblesType.Story;

            // Runs only after Fighter is set, so OnDeserialised attaches this profile to the new
            // UserProfile.
            OnDeserialised();
        }

        public bool IsValid()
        {
            if (!string.IsNullOrEmpty(UserId) && !string.IsNullOrEmpty(FighterId))
                if (Fighter != null)
                    if (Fighter.Story != null)
                        if (!string.IsNullOrEmpty(Fighter.Story.Current))
                            return true;
            return false;
        }

        public void LoadAvatar(System.Action<Sprite> callback)
        {
            if (!IsFacebook)
            {
                Debug.Log("Loading Mugshot for friend: " + UserId + "___" + Username + "___Mugshot is: " + (m_Mugshot == null ? "null" : m_Mugshot.name));
                LoadImage(m_Mugshot,
                    callback,
                    sprite => m_Mugshot = sprite,
                    handler => PrefabSingleton<Screenshotter>.Instance.LoadMugshot(FighterId, handler));
            }
            else
            {
                Debug.Log("Loading Facebook avatar for friend: " + FacebookId + "___" + Username + "___Avatar is: " + (m_Avatar == null ? "null" : m_Avatar.name));
                LoadImage(m_Avatar,
                    callback,
                    sprite => m_Avatar = sprite,
                    handler => DependantSingleton<Facebook>.Instance.LoadProfileImage(FacebookId, tex => handler(tex.ToSprite(FilterMode.Bilinear))));
            }
        }

        /// <summary>
        /// icon is the cached sprite passed by value, so a freshly loaded sprite is stored through
        /// setIcon. A cached sprite is returned at once without loading.
        /// </summary>
        void LoadImage(Sprite icon, System.Action<Sprite> callback, System.Action<Sprite> setIcon, System.Action<System.Action<Sprite>> loadIcon)
        {
            if (icon == null)
            {
                loadIcon(sprite =>
                {
                    Debug.Log("Loaded Avatar (" + (IsFacebook ? "Facebook" : "Friend") + "): " + (IsFacebook
                        ? FacebookId
                        : UserId) + "___" + Username + "___Sprite is: " + (sprite == null ? "null" : sprite.name));
                    setIcon.AttemptInvoke(sprite);
                    callback.AttemptInvoke(sprite);
                });
            }
            else
            {
                callback.AttemptInvoke(icon);
            }
        }
    }
}
