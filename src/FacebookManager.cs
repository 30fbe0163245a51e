/*
 * Registers DeviceFacebook as the shared Facebook instance through DependantSingleton.
 */
namespace LanbeTia.Unity.Mmaf
{
    public class FacebookManager : DependantSingleton<Facebook>
    {
        public static void CreateInstance()
        {
            SetInstance<DeviceFacebook>();
        }
    }
}
