/*
 * Describes a toast by its type and localised text, with static factory methods for each kind. The
 * text is resolved once, in the constructor, from a key built from the type and an optional
 * suffix. The type is what the Toaster uses to pick a prefab and to replace pending slices.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf {
    public class ToastData {
        public ToastType Type { get; private set; }
        public string Text { get; private set; }

        public ToastData(ToastType type, string suffix, params object[] args) {
            // Key example: ToastType.Friend with suffix received gives toast-friend-received,
            // localised with the friend's name as its argument; Reward with a null suffix gives
            // toast-reward.
            string code = "toast-" + type.ToString().ToLower();
            
            if(suffix != null) {
                code += "-" + suffix;
            }

            Text = Localiser.Instance.Localise(code, args);
            Type = type;
        }
    }

    public static class ToastFactory {
        // material data
        public static ToastData Discipline() {
            return new ToastData(ToastType.Discipline, null);
        }

        public static ToastData Reward() {
            return new ToastData(ToastType.Reward, null);
        }

        public static ToastData ScreenshotFail() {
            return new ToastData(ToastType.Screenshot, "fail");
        }

        // social data
        public static ToastData FriendReceived(string name) {
            return new ToastData(ToastType.Friend, "received", name);
        }

        public static ToastData FriendAccepted(string name) {
            return new ToastData(ToastType.Friend, "accepted", name);
        }

        public static ToastData CannotUnequip() {
            return new ToastData(ToastType.Equipment, null);
        }

        // game state
        public static ToastData GameStateSave() {
            return new ToastData(ToastType.GameStateSave, null);
        }
    }
}
