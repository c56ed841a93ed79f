/*
 * Shows daily quest completion descriptions one at a time. Each description from the service is
 * queued and the service value is cleared. The first queued entry starts a coroutine that waits 4
 * seconds and shows the head of the queue. The popup's close callback dequeues that entry and
 * restarts the delay while entries remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestCompleteWidget : MonoBehaviour
{
	public DescriptionWidget Description;
	Queue<string> QuestDescriptionQueue;

	void Start ()
	{
		QuestDescriptionQueue = new Queue<string>();
		Singleton<DailyQuestsService>.Instance.QuestCompleteDescription.Subscribe(OnQuestCompleteDescription);
	}
    
	void OnDestroy()
    {
        Singleton<DailyQuestsService>.Instance.QuestCompleteDescription.Unsubscribe(OnQuestCompleteDescription);
    }

	void OnQuestCompleteDescription(string description)
    {
        QuestDescriptionQueue.Enqueue(description);
        Singleton<DailyQuestsService>.Instance.QuestCompleteDescription.Clear();
        // A count of 1 means the queue was empty and no chain is running; later entries wait for
        // the callback.
        if (QuestDescriptionQueue.Count == 1) {
            StartCoroutine(AnimateNextQuest());
        }
    }

	IEnumerator AnimateNextQuest()
	{
		yield return new WaitForSeconds(4);
        if (QuestDescriptionQueue.Count > 0) {
            // Peek keeps the entry queued, so new arrivals while the popup is open do not start a
            // second chain.
            QuestCompletePopup(QuestDescriptionQueue.Peek());
        }
	}

	public void QuestCompletePopup(string description)
	{
		Description.Show(description, () => {
			QuestDescriptionQueue.Dequeue();
			// With the queue empty, the next entry starts its own chain.
			if (QuestDescriptionQueue.Count > 0) {
				StartCoroutine(AnimateNextQuest());
			}
		});
	}
}
