namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: a magazine page about the fighter.
    /// </summary>
    public class MagazineDialog : Dialog
    {
    }
}
