/*
 * Builds the quest list every time the screen is enabled, with one QuestController per entry in
 * QuestsManager's settings, and destroys those rows on disable. One frame after building, it sets
 * the scrollbar from the current quest's position in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using GlobalManagers;

namespace UI
{
    public class QuestsScreenController : MonoBehaviour
    {
        [SerializeField]
        private Scrollbar questsScrollbar = null;
        [SerializeField]
        private RectTransform questsParent = null;
        [SerializeField]
        private QuestController questPrefab = null;

        List<GameObject> questsControllers;

        private void OnEnable()
        {
            // A fresh list is made on every enable. OnDisable destroys the rows but leaves the
            // list to be replaced here.
            questsControllers = new List<GameObject>();
            var questsSetting = QuestsManager.instance.QuestsSettings;
            foreach (var questSettings in questsSetting)
            {
                var newQuest = Instantiate(questPrefab, questsParent);
                newQuest.ApplySettings(questSettings);
                questsControllers.Add(newQuest.gameObject);
            }

            // The value is 1 minus the current quest's share of the list, so quest id 3 of 10
            // gives 0.7.
            StartCoroutine(SetScrollValueCoroutine(1.0f - ((float)QuestsManager.instance.CurrentQuestId / questsSetting.Count)));
        }

        /// <summary>
        /// Waiting one frame means the value is applied only after the newly created rows have
        /// existed for a frame.
        /// </summary>
        IEnumerator SetScrollValueCoroutine(float value)
        {
            yield return null;
            questsScrollbar.value = value;
        }

        private void OnDisable()
        {
            foreach (var quest in questsControllers)
            {
                Destroy(quest);
            }
        }
    }
}
