/*
 * Paged lesson browser: each enable resets to the first lesson, and the next and previous buttons
 * step _currentPage within the bounds of Lessons. UpdateLesson loads the lesson image by name and
 * looks up the localized title and description, using the lesson id as the key suffix. It also
 * shows the basic tag for non-advanced lessons and writes a one-based page counter.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
	public class LearningScreenView : MonoBehaviour
	{
		#region Subclasses
		[System.Serializable]
		public class Lesson
		{
			public string LessonId;
			public string LessonImageName;
			public bool AdvancedLesson;
		}
		#endregion

		#region Fields
		[Header("Controller")]
		public SignalButtonComponent NextLessonButton;
		public SignalButtonComponent PreviousLessonButton;

		[Header("Texts")]
		public RawImageTextureLoader LessonImage;
		public Text LessonTitleText;
		public GameObject LessonBasicTag;
		public Text LessonDescriptionText;
		public Text PageIndexing;
	
		[Header("Pages")]
		public List<Lesson> Lessons;

		//Aux
		private Button _nextButton;
		private Button _previousButton;
		private int _currentPage;
		#endregion
		
		#region Unity Methods
		private void OnEnable()
		{
			NextLessonButton.OnButtonPress.AddListener(ShowNextLesson);
			PreviousLessonButton.OnButtonPress.AddListener(ShowPreviousLesson);

			// Button references are fetched on each enable, before UpdateLesson sets their
			// interactable state.
			_nextButton = NextLessonButton.GetComponent<Button>();
			_previousButton = PreviousLessonButton.GetComponent<Button>();
			_currentPage = 0;
			// Lessons must hold at least one entry, since UpdateLesson indexes it at page 0.
			UpdateLesson();
		}

		private void OnDisable()
		{
			NextLessonButton.OnButtonPress.RemoveListener(ShowNextLesson);
			PreviousLessonButton.OnButtonPress.RemoveListener(ShowPreviousLesson);
		}
		#endregion

		#region Private Methods

		private void ShowPreviousLesson()
		{
			if(_currentPage - 1 >= 0)
			{
				_currentPage--;
				UpdateLesson();
			}
		}
		private void ShowNextLesson()
		{
			if(_currentPage + 1 <= Lessons.Count - 1)
			{
				_currentPage++;
				UpdateLesson();
			}
		}

		private void UpdateLesson()
		{
			var lesson = Lessons[_currentPage];
			LessonImage.LoadTextureByName(lesson.LessonImageName, null);
			LessonTitleText.text = TextLocalization.Get("learning_lesson_title_" + lesson.LessonId);
			LessonBasicTag.SetActive(!lesson.AdvancedLesson);
			LessonDescriptionText.text = TextLocalization.Get("learning_lesson_description_" + lesson.LessonId);
			// For example, index 2 with 5 lessons reads 3/5; the buttons below are disabled at
			// either end, matching the guards in ShowPreviousLesson and ShowNextLesson.
			PageIndexing.text = (_currentPage + 1) + "/" + Lessons.Count;

			_previousButton.interactable = _currentPage - 1 >= 0;
			_nextButton.interactable = _currentPage + 1 <= Lessons.Count - 1;
		}

		#endregion
	}
}
