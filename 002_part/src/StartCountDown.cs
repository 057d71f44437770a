/*
 * Runs a countdown coroutine that ticks once per second, pushes each whole value to the countdown
 * screen, invokes the payload at zero, then reports completion one tick later.
 */
using UnityEngine;
using System.Collections;

public class StartCountDown : MonoBehaviour 
{
    public GameObject timerObject; // The display representation dumb object for this counter

    bool runTimer = false;
    bool keepRunning = true;
    bool show = true;

    public IEnumerator RunMe(System.Action _payload, float _count)
    {
        float count = _count;
        runTimer = true;

        // With a count of 3 the loop shows 3, 2 and 1, fires the payload at 0, signals completion
        // at -1 and exits once count reaches -2.
        while (count >= -1)
        {
            if (count > 0)
            {
                GameScreens.instance.screenGameCountdown.SetCountdown((int)count);
            }
            else if (count == 0)
            {
                GameScreens.instance.screenGameCountdown.SetCountdown(0);
                _payload();
            }
            else
            {
                GameScreens.instance.screenGameCountdown.CountdownComplete();
            }

            yield return new WaitForSeconds(1);
            count--;
        }
    }
}
