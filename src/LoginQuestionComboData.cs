/*
 * Builds a combo-box data tree of the six localised security questions, ids lcd1 to lcd6, with the
 * entry matching selected marked as chosen. GetData looks an entry up by id.
 */
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class LoginQuestionComboData : ComboData
	{
		public LoginQuestionComboData(string title, string selected)
			: base("root", title, false)
		{
			AddQuestion("lcd1", Singleton<Localiser>.Instance.Localise("dialog-answer-lcd1"), selected);
			AddQuestion("lcd2", Singleton<Localiser>.Instance.Localise("dialog-answer-lcd2"), selected);
			AddQuestion("lcd3", Singleton<Localiser>.Instance.Localise("dialog-answer-lcd3"), selected);
			AddQuestion("lcd4", Singleton<Localiser>.Instance.Localise("dialog-answer-lcd4"), selected);
			AddQuestion("lcd5", Singleton<Localiser>.Instance.Localise("dialog-answer-lcd5"), selected);
			AddQuestion("lcd6", Singleton<Localiser>.Instance.Localise("dialog-answer-lcd6"), selected);
		}

		private void AddQuestion(string id, string text, string selected)
		{
			// Only an exact id match is flagged, so a selected value outside lcd1 to lcd6 leaves
			// no entry selected.
			SubData.Add(new ComboData(id, text, id == selected));
		}

		public ComboData GetData(string id)
		{
			return SubData.Find(delegate(ComboData d)
			{
				return d.Id == id;
			});
		}
	}
}
