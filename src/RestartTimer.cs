/*
 * Counts down once per second on a UI text, from timeToStartAt down to 1, in a coroutine started
 * from Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class RestartTimer : MonoBehaviour
{
    //Timer UI object
    public Text timer;
    public int timeToStartAt;

    void Start()
    {
        StartCoroutine(timerBegin(timeToStartAt));
    }

    IEnumerator timerBegin(int time)
    {
        int i = 0;
        while (i < time)
        {
            // With time 12 the text shows 00:12 down to 00:01 and never shows 00:00; a zero or
            // negative time leaves the text untouched.
            int secondsRemaining = (time - i);
            // Pads single digits, so 7 shows as 00:07.
            if (secondsRemaining < 10)
            {
                timer.text = "00:0" + (secondsRemaining).ToString();
            }
            else
            {
                timer.text = "00:" + (secondsRemaining).ToString();
            }
            yield return new WaitForSeconds(1);
            i++;
        }
    }
}
