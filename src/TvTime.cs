/*
 * Shows a minutes:seconds countdown of the remaining delay taken from AdManager, and hides its own
 * GameObject when no delay is left or the count passes zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TvTime : MonoBehaviour
{
    public Text timetext;
    private Coroutine countdown;

    private void Start()
    {
        StartTime();
    }

    public bool StartTime()
    {
        int delay = (int)(AdManager.adSeconds - AdManager.上次广告时间差秒("1"));
        if (delay > 0)
        {
            // Activation comes first because Unity cannot start a coroutine on an inactive
            // GameObject.
            gameObject.SetActive(true);
            if (countdown != null)
            {
                StopCoroutine(countdown);
            }
            countdown = StartCoroutine(CountDown(delay));
            return true;
        }
        else
        {
            gameObject.SetActive(false);
            return false;
        }

    }

    IEnumerator CountDown(int seconds)
    {
        while (seconds >= 0)
        {
            // Seconds are not zero-padded, so 125 shows as "2:5".
            timetext.text = string.Format("{0}:{1}", seconds / 60, seconds % 60);
            yield return new WaitForSeconds(1);
            seconds--;
        }
        gameObject.SetActive(false);
        countdown = null;
    }

    void Update()
    {

    }
}
