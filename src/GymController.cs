namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The gym environment.
    /// </summary>
    public class GymController : EnvironmentController
    {
    }
}
