/*
 * Lets the player pick one of six security questions and type an answer, then reports through
 * Continue whether this is a merge onto an existing account. Initialise sets the mode: a known
 * question id locks the tiles on that question and turns merge on, otherwise the first question is
 * preselected. Selecting a tile and editing the answer both lead to OnEndEdit, which gates the
 * continue button. The dialog reads ChosenQuestion and Answer after Continue fires.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class LoginQuestionPanel : MonoBehaviour
	{
		private QuestionTilePanel m_QuestionPanel;
    private InputField m_InputAnswer;
		private RectButton m_BtnContinue;
		private Text m_TxtError;
    private string m_ChosenQuestion;
    private string m_QuestionId;
    private bool m_IsMerge;

    public Action<bool> Continue = (bool arg) => { };
    public Action Back = () => { };

    public string ChosenQuestion
    {
      get { return m_ChosenQuestion; }
    }

    public string Answer
    {
      get
      {
        return m_InputAnswer.text;
      }
    }

    private void Awake()
    {
			m_QuestionPanel = this.GetComponentInChildren<QuestionTilePanel>();
			m_QuestionPanel.Selected += OnQuestionSelected;
			m_InputAnswer = transform.FindComponent<InputField>("Content/BtnAnswer/Input");
			m_TxtError = transform.FindComponent<Text>("Content/TxtError");
			m_BtnContinue = transform.FindComponent<RectButton>("Buttons/BtnContinue");
      m_InputAnswer.text  = string.Empty;
      m_ChosenQuestion  = string.Empty;
    }

    public void Initialise(string id, bool locked)
    {
      if (!locked)
      {
        m_InputAnswer.text = string.Empty;
        m_ChosenQuestion = string.Empty;
      }

      List<GameData> questions = GetQuestions();

      // Defaults before the id check: not a merge, first question (lcd1) selected, and continue
      // disabled until an answer is entered.
      m_IsMerge = false;
      m_QuestionId = questions[0].Id;
      m_BtnContinue.Toggle(false);
			m_TxtError.text = string.Empty;

      // Example: Initialise("lcd3", true) turns merge mode on and selects lcd3; an id not among
      // the six leaves lcd1 selected and merge off.
      if (!string.IsNullOrEmpty(id))
      {
        var data = questions.FindById(id);
        if (data != null)
        {
          m_IsMerge = true;
          m_InputAnswer.text = string.Empty;
					m_QuestionId = id;
          m_ChosenQuestion = m_QuestionId;
        }
      }

      // Input is blocked while the tiles are repopulated and re-enabled in Populate's completion
      // callback.
      PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

      m_QuestionPanel.Populate(questions, TransitionDirection.None, ()=>{
        PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
      });

      m_QuestionPanel.SetSelected(m_QuestionId);
      // Locked tiles cannot be clicked, which keeps a merge on the existing account's question.
      m_QuestionPanel.Tiles.ForEach(t => t.ToggleButton(!locked));


      // Falls back to the preselected question, so ChosenQuestion is never empty after Initialise.
      if (string.IsNullOrEmpty(m_ChosenQuestion))
      {
        m_ChosenQuestion = m_QuestionId;
      }
    }

		private void OnQuestionSelected(QuestionTile tile)
		{
			// Reselecting the current tile does nothing; a new choice updates both ids and
			// re-validates the answer.
			if (m_QuestionPanel.SelectedId != tile.Id)
			{
        var data = tile.Item;
        m_QuestionId = data.Id;
        m_ChosenQuestion = m_QuestionId;
        m_QuestionPanel.SetSelected(m_QuestionId);
        OnEndEdit();
			}
		}
		
		public void OnEndEdit()
		{
			// Continue is enabled only when the answer has at least one character and a question
			// is chosen; an empty answer shows the one-character error.
			bool valid = false;

			if (Answer.Length >= 1)
			{
				valid = true;
				m_TxtError.text = string.Empty;
			}
			else
				m_TxtError.LocaliseText("dialog-answer-one-char");
      
			if (valid)
			{
        if (m_ChosenQuestion != string.Empty)
          m_BtnContinue.Toggle(true);
				else
					m_BtnContinue.Toggle(false);
			}
			else
			{
				m_BtnContinue.Toggle(false);
			}
		}

		public void OnBtnAnswer(Interaction eventData)
		{
			m_InputAnswer.ActivateInputField();
		}

    public void OnBtnBack(Interaction eventData)
    {
      Back.AttemptInvoke();
    }

    public void OnBtnContinue(Interaction eventData)
    {
      Continue.AttemptInvoke(m_IsMerge);
    }

    /// <summary>
    /// Uses the same six ids as LoginQuestionComboData: i = 0 gives id lcd1 with text key
    /// dialog-answer-lcd1.
    /// </summary>
    private static List<GameData> GetQuestions()
    {
      List<GameData> returnable = new List<GameData>();

      for (int i = 0; i < 6; i++)
      {
        string id = string.Format("lcd{0}", (i+1));
        string title = Singleton<Localiser>.Instance.Localise(string.Format("dialog-answer-{0}", id));

        returnable.Add(new GameData(id, title));
      }

      return returnable;
    }
	}
}
