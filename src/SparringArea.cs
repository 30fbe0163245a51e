/*
 * Names three sparring areas: Cage is 0, Ring 1 and Mat 2.
 */
namespace LanbeTia.Unity.Mmaf
{
	public enum SparringArea
	{
		Cage,
		Ring,
		Mat
	}
}
