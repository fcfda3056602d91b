/*
 * Coroutine helpers, meant to run through StartCoroutine, that drive countdowns from DateTime.Now
 * each frame. UpdateTimerRoutine passes the remaining time as formatted text to a callback and
 * raises TimerStopped once the target passes. If the target has already passed, it raises
 * TimerStopped without ever calling the callback. UpdateTimerByPeriodRoutine fires a callback each
 * time a period in hours elapses and stores the next due date through GameManager.
 */
using System;
using System.Collections;

namespace Game.Scripts.Utilities
{
    public class GameTimer
    {
        public event Action TimerStopped;

        public IEnumerator UpdateTimerRoutine(DateTime nextUpdateDate, Action<string> updateTimer)
        {
            while (nextUpdateDate > DateTime.Now)
            {
                var span = nextUpdateDate - DateTime.Now;
                var timing = TimeSpanUtil.GetFormattedTime(span);

                updateTimer?.Invoke(timing);

                yield return null;
            }

            TimerStopped?.Invoke();
        }
        
        public IEnumerator UpdateTimerByPeriodRoutine(DateTime nextUpdateDate, float period, Action updateTimer)
        {
            // MinValue stands for no saved date, so the first firing comes one full period from
            // now.
            if (nextUpdateDate == DateTime.MinValue)
            {
                nextUpdateDate = DateTime.Now.AddHours(period);
            }
            
            // Runs until the owning coroutine is stopped.
            while (true)
            {
                if (nextUpdateDate <= DateTime.Now)
                {
                    updateTimer?.Invoke();
                    nextUpdateDate = DateTime.Now.AddHours(period);
                    GameManager.instance.UpdateLastAccumulationCoinsDate(nextUpdateDate);
                }

                yield return null;
            }
        }
    }
}
