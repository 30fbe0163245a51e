// Part of a plain stand-in for the Unity engine: the Android bridge, playing the game's Android
// phone. A phone is not rebuilt: this answers only the JNI calls that the game makes (the
// activity, its package and package info, android_id, external storage, the dummy activity's
// launch), from settings (see the README), and throws for any other class or member.
using System;
using System.IO;
using System.Text;
using Members = System.Collections.Generic.Dictionary<string, System.Func<object[], object>>;

namespace UnityEngine
{
    /// <summary>An error raised on the Java side (an unknown class or member).</summary>
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>
    /// A Java object through the Android bridge: its methods and fields are the members the phone
    /// gave it; any other member throws.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly Members m_Members;

        internal AndroidJavaObject(string className, Members members)
        {
            ClassName = className;
            m_Members = members;
        }

        internal string ClassName { get; }

        /// <summary>Zero when the phone has no such class.</summary>
        public IntPtr GetRawClass() => m_Members == null ? IntPtr.Zero : new IntPtr(AndroidPhone.ClassHandle(ClassName));

        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        public T Get<T>(string fieldName) => (T)Invoke(fieldName, null);

        public T GetStatic<T>(string fieldName) => (T)Invoke(fieldName, null);

        public void Dispose() { }

        private object Invoke(string member, object[] args)
        {
            if (m_Members == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + ClassName);
            if (!m_Members.TryGetValue(member, out Func<object[], object> body))
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no member '" + member + "' in class " + ClassName);
            return body(args ?? new object[0]);
        }
    }

    /// <summary>A Java class through the Android bridge: its static members (none when the phone has no such class).</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, AndroidPhone.Statics(className)) { }
    }

    /// <summary>
    /// The phone: the classes the game reaches and the objects they hand out, built from the
    /// settings MMAF_ANDROID_PACKAGE, MMAF_ANDROID_VERSION_CODE, MMAF_ANDROID_SIGNATURE,
    /// MMAF_ANDROID_STORAGE, MMAF_ANDROID_STORAGE_STATE and UNITY_DEVICE_ID.
    /// </summary>
    internal static class AndroidPhone
    {
        /// <summary>The package the game's store link names.</summary>
        private const string DefaultPackage = "com.example.mmaf";

        /// <summary>PackageManager.GET_SIGNATURES.</summary>
        private const int GetSignatures = 64;

        private static string Package => Setting("MMAF_ANDROID_PACKAGE") ?? DefaultPackage;

        /// <summary>A non-zero handle for a class the phone has.</summary>
        internal static int ClassHandle(string className) => (className.GetHashCode() & 0x7fffffff) | 1;

        internal static Members Statics(string className)
        {
            switch (className)
            {
                case "com.unity3d.player.UnityPlayer":
                    return new Members { ["currentActivity"] = a => Activity() };
                case "android.provider.Settings$Secure":
                    // Settings.Secure.getString(resolver, name): null for a name the phone does not hold.
                    return new Members { ["getString"] = a => (string)a[1] == "android_id" ? SystemInfo.deviceUniqueIdentifier : null };
                case "android.os.Build":
                    return new Members();
                case "android.os.Environment":
                    return new Members
                    {
                        ["getExternalStorageState"] = a => Setting("MMAF_ANDROID_STORAGE_STATE") ?? "mounted",
                        ["getExternalStorageDirectory"] = a => Java("java.io.File", new Members { ["getPath"] = b => ExternalStorage() }),
                    };
                case "com.lanbetia.dummy.DummyActivity":
                    return new Members { ["launch"] = a => Launch() };
                default:
                    return null;
            }
        }

        private static AndroidJavaObject Java(string className, Members members) => new AndroidJavaObject(className, members);

        private static AndroidJavaObject Activity()
        {
            return Java("com.unity3d.player.UnityPlayerActivity", new Members
            {
                ["getPackageName"] = a => Package,
                ["getPackageManager"] = a => Java("android.content.pm.PackageManager", new Members { ["getPackageInfo"] = PackageInfo }),
                ["getContentResolver"] = a => Java("android.content.ContentResolver", new Members()),
            });
        }

        /// <summary>getPackageInfo(name, flags): the version code, and the signatures when flags ask for them.</summary>
        private static object PackageInfo(object[] args)
        {
            if ((string)args[0] != Package)
                throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
            string code = Setting("MMAF_ANDROID_VERSION_CODE");
            AndroidJavaObject[] signatures = null;
            if (((int)args[1] & GetSignatures) != 0)
                signatures = new[] { Signature() };
            return Java("android.content.pm.PackageInfo", new Members
            {
                ["versionCode"] = a => code == null ? 1 : int.Parse(code),
                ["signatures"] = a => signatures,
            });
        }

        /// <summary>The signing certificate: MMAF_ANDROID_SIGNATURE (hex), default the bytes of the debug certificate's subject.</summary>
        private static AndroidJavaObject Signature()
        {
            string hex = Setting("MMAF_ANDROID_SIGNATURE");
            byte[] bytes = hex == null ? Encoding.ASCII.GetBytes("CN=Android Debug,O=Android,C=US") : Convert.FromHexString(hex);
            return Java("android.content.pm.Signature", new Members
            {
                ["toCharsString"] = a => Convert.ToHexString(bytes).ToLowerInvariant(),
                ["hashCode"] = a => JavaHashCode(bytes),
            });
        }

        /// <summary>java.util.Arrays.hashCode(byte[]), as Signature.hashCode answers.</summary>
        private static int JavaHashCode(byte[] bytes)
        {
            int hash = 1;
            foreach (byte b in bytes)
                hash = unchecked(31 * hash + (sbyte)b);
            return hash;
        }

        /// <summary>MMAF_ANDROID_STORAGE, default "sdcard" under the persistent data path; Android/obb/&lt;package&gt; exists in it.</summary>
        private static string ExternalStorage()
        {
            string root = Setting("MMAF_ANDROID_STORAGE") ?? Path.Combine(Application.persistentDataPath, "sdcard");
            Directory.CreateDirectory(Path.Combine(root, "Android", "obb", Package));
            return root;
        }

        /// <summary>A launched activity covers the app: it pauses on the next frame and resumes on the one after.</summary>
        private static object Launch()
        {
            Engine.RunLater(1, () => Engine.Pause(true));
            Engine.RunLater(2, () => Engine.Pause(false));
            return null;
        }

        private static string Setting(string name)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? null : v;
        }
    }
}
