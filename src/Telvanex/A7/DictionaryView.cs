/*
 * Shows a panel that lists the dictionary definitions for a single word, or a "missing definition"
 * message when there are none. Start caches the scene objects by name, so it must run before
 * ShowWord or ShowMissing is called. ShowWord destroys the old rows and builds a header object for
 * each word form and a row for each of its definitions. It first stacks them downward by a running
 * height, then reparents them under the content transform and converts each running offset into a
 * top-anchored position. Both display methods end in the shared private Show, which plays a sound
 * and slides the panel up, while Close slides it back down.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Telvanex.A7
{
	public class DictionaryView : CandyScene
	{
		public static DictionaryView instance;

		private RectTransform _definitionScrollRectTransform;
		private RectTransform _definitionContentRectTransform;
		private GameObject _poweredByObject;
		private GameObject _mwObject;
		private GameObject _missingObject;
		private Text _wordText;
		private Text _fromText;

		// Use this for initialization
		void Start()
		{
			// The static instance is set here, so other code can reach the panel only after Start
			// has run.
			instance = this;
			_definitionScrollRectTransform = GameObject.Find("Dictionary Definition Scroll").GetComponent<RectTransform>();
			_definitionContentRectTransform = GameObject.Find("Dictionary Content").GetComponent<RectTransform>();
			_poweredByObject = GameObject.Find("Dictionary Powered By");
			_mwObject = GameObject.Find("Dictionary Merriam-Webster");
			_missingObject = GameObject.Find("Dictionary Missing Definition");
			_wordText = GameObject.Find("Dictionary Word").GetComponent<Text>();
			_fromText = GameObject.Find("Dictionary From").GetComponent<Text>();
		}

		// Update is called once per frame
		void Update()
		{
		}

		public void Close()
		{
			Main.MainInstance().PlaySoundEffect(Resources.Load("Sounds/a7_sndPanelCloseButton") as AudioClip);
			// Slides down, the opposite direction to the upward slide used in Show.
			SlideOut(CandySlideDirection.Down);
		}

		public void ShowWord(string word)
		{
			// clear any pre-existing elements
			foreach (Transform child in _definitionContentRectTransform.gameObject.transform)
			{
				Object.Destroy(child.gameObject);
			}
			// The result must contain a string under "from" and a list of form dictionaries under
			// "forms", or the casts below throw.
			Dictionary<string, object> wordDefinitions = Main.MainInstance().GetDefinitionsForWord(word);
			_wordText.text = word.ToLower();
			string from = (string)wordDefinitions["from"];
			_fromText.text = "(from: " + from + ")";
			// An empty "from" hides the source line.
			_fromText.gameObject.SetActive(!from.Equals(string.Empty));
			_definitionScrollRectTransform.gameObject.SetActive(true);
			// With no source line the scroll area sits 25 units higher (-281.3 instead of -306.3)
			// and is 50 units taller (1280 instead of 1230), which takes up the space the line
			// would have used.
			if (from.Equals(string.Empty))
			{
				_definitionScrollRectTransform.localPosition = new Vector3(_definitionScrollRectTransform.localPosition.x, -281.3f, _definitionScrollRectTransform.localPosition.z);
				_definitionScrollRectTransform.sizeDelta = new Vector2(_definitionScrollRectTransform.sizeDelta.x, 1280f);
			}
			else
			{
				_definitionScrollRectTransform.localPosition = new Vector3(_definitionScrollRectTransform.localPosition.x, -306.3f, _definitionScrollRectTransform.localPosition.z);
				_definitionScrollRectTransform.sizeDelta = new Vector2(_definitionScrollRectTransform.sizeDelta.x, 1230f);
			}
			float scrollContentHeight = 0f;
			List<int> formGameObjectIndexes = new List<int>();
			List<GameObject> allGameObjects = new List<GameObject>();
			// The running 1-based form number, advanced only for forms that are actually shown.
			int overallIndex = 1;
			List<Dictionary<string, object>> otherForms = (List<Dictionary<string, object>>)wordDefinitions["forms"];

			// count how many forms have actual definitions
			int formCount = 0;
			// This first pass counts only the forms that will be shown, meaning forms with a
			// non-blank name and at least one non-blank definition. The count decides whether the
			// headers get "1. " style numbers.
			foreach (Dictionary<string, object> formDef in otherForms)
			{
				if (((string)formDef["form"]).Trim().Equals(string.Empty))
				{
					continue;
				}
				int subFormCount = 0;
				List<string> definitions = (List<string>)formDef["definitions"];
				foreach (string definition in definitions)
				{
					if (definition.Trim().Equals(string.Empty))
					{
						continue;
					}
					++subFormCount;
				}
				// if not subformcount, then none of the defs in this word form is valid, so skip it
				if (subFormCount > 0)
				{
					++formCount;
				}
			}

			foreach (Dictionary<string, object> formDef in otherForms)
			{
				// The same checks are repeated here so that exactly the forms counted above are
				// built, and no blank rows are created.
				int subFormCount = 0;
				List<string> definitions = (List<string>)formDef["definitions"];
				foreach (string definition in definitions)
				{
					if (definition.Trim().Equals(string.Empty))
					{
						continue;
					}
					++subFormCount;
				}

				if (((string)formDef["form"]).Trim().Equals(string.Empty) || subFormCount == 0)
				{
					continue;
				}

				GameObject formObject = Instantiate(Resources.Load("Prefabs/Dictionary Form")) as GameObject;
				// Records where each header sits in allGameObjects, so the final pass can indent
				// definitions but leave headers flush.
				formGameObjectIndexes.Add(allGameObjects.Count);
				allGameObjects.Add(formObject);

				Text formText = formObject.GetComponent<Text>();
				if (formCount > 1)
				{
					formText.text = overallIndex + ". " + formDef["form"];
				}
				else
				{
					formText.text = (string)formDef["form"];
				}

				RectTransform formTransform = formObject.GetComponent<RectTransform>();
				// While the objects are still unparented, the y value holds a positive downward
				// offset from the top and not a real position.
				formTransform.localPosition = new Vector3(0, scrollContentHeight, 0);
				formTransform.sizeDelta = new Vector2(_definitionScrollRectTransform.sizeDelta.x * 0.95f - 50, 0);
				// Example: a header with preferredHeight 40 at offset 0 moves the next row to
				// offset 85.
				scrollContentHeight += (formText.preferredHeight + 45);
				int formIndex = 1;
				foreach (string definition in definitions)
				{
					if (definition.Trim().Equals(string.Empty))
					{
						continue;
					}

					GameObject definitionObject = Instantiate(Resources.Load("Prefabs/Dictionary Definition")) as GameObject;
					allGameObjects.Add(definitionObject);

					Text definitionText = definitionObject.GetComponent<Text>();
					// Definitions are numbered "1: ", "2: " only when the form has more than one
					// non-blank definition.
					if (subFormCount > 1)
					{
						definitionText.text = formIndex + ": " + definition;
					}
					else
					{
						definitionText.text = definition;
					}

					RectTransform definitionTransform = definitionObject.GetComponent<RectTransform>();
					definitionTransform.localPosition = new Vector3(0.5f, scrollContentHeight, 0);
					definitionTransform.sizeDelta = new Vector2(_definitionScrollRectTransform.sizeDelta.x * 0.95f - 50, 0);

					scrollContentHeight += (definitionText.preferredHeight + 25);
					formIndex++;
				}
				// Adds a 75-unit gap after each form group, and 150 more after the last one below.
				scrollContentHeight += 75;
				overallIndex++;
			}

			scrollContentHeight += 150;
			// The content is never shorter than the visible scroll area.
			if (scrollContentHeight < _definitionScrollRectTransform.sizeDelta.y)
			{
				scrollContentHeight = _definitionScrollRectTransform.sizeDelta.y;
			}
			_definitionContentRectTransform.sizeDelta = new Vector2(_definitionContentRectTransform.sizeDelta.x, scrollContentHeight);
			// Resets the scroll to the top for the new word.
			_definitionContentRectTransform.localPosition = new Vector3(0, 0, 0);

			int objectIndex = 0;
			int formGameObjectIndex = 0;
			foreach (GameObject contentObject in allGameObjects)
			{
				RectTransform contentTransform = contentObject.GetComponent<RectTransform>();

				Main.DebugLog("** " + contentTransform.localPosition.y + " ::: " + scrollContentHeight);

				// first calculate the total scroll viewer height from the top
				// that is effectively the total ht of the scroll viewer /2 - the y pos of the obejct
				float newY = (scrollContentHeight / 2) - contentTransform.localPosition.y;
				Main.DebugLog("** newY? " + newY);

				// currently the pivot point is the center of the scroll viewer so we need another 1/2 the scroll viewer height to get to the top
				contentObject.transform.SetParent(_definitionContentRectTransform.gameObject.transform);
				contentObject.transform.localScale = new Vector3(1, 1, 1);
				newY -= (scrollContentHeight / 2) + 25;

				// Header objects are matched in order against the recorded indexes and placed at x
				// 0, while every other object is a definition and is indented to x 50.
				if (formGameObjectIndex < formGameObjectIndexes.Count && objectIndex == formGameObjectIndexes[formGameObjectIndex])
				{
					contentTransform.localPosition = new Vector3(contentTransform.localPosition.x, newY, 0);
					contentTransform.anchoredPosition = new Vector2(0, contentTransform.anchoredPosition.y);
					formGameObjectIndex++;
				}
				else
				{
					contentTransform.localPosition = new Vector3(contentTransform.localPosition.x, newY, 0);
					contentTransform.anchoredPosition = new Vector2(50, contentTransform.anchoredPosition.y);
				}
				objectIndex++;
			}

			_poweredByObject.SetActive(false);
			_mwObject.SetActive(false);
			_missingObject.SetActive(false);

			Show();
		}

		/// <summary>
		/// The definition area and the source line are hidden, so only the word and the missing
		/// notice show.
		/// </summary>
		public void ShowMissing(string word)
		{
			_wordText.text = word.ToLower();
			_fromText.gameObject.SetActive(false);
			_definitionScrollRectTransform.gameObject.SetActive(false);
			_poweredByObject.SetActive(false);
			_mwObject.SetActive(false);
			_missingObject.SetActive(true);
			Show();
		}

		/// <summary>
		/// Logs an analytics event, plays a sound, and slides the panel in. Both ShowWord and
		/// ShowMissing end here.
		/// </summary>
		private void Show()
		{
			Main.LogFlurryEvent("Dictionary - Launched");

			// play same sound as definitions button
			if (Main.MainInstance().soundEffectsOn)
			{
				// The sound is taken from the Home scene's AudioSource named "Home Instructions
				// Button". Home.instance must exist, and if no child has that name, nothing plays.
				foreach (AudioSource audioSource in Home.instance.GetComponentsInChildren<AudioSource>())
				{
					if (audioSource.name.Equals("Home Instructions Button"))
					{
						audioSource.Play();
						break;
					}
				}
			}

			SlideIn(CandySlideDirection.Up, true);
		}
	}
}
