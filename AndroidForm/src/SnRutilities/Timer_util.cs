using System;
using Xamarin.Forms;

namespace AndroidForm.SnRutilities
{
    public class Timer_util
    {
        public bool isEnabled = false;
        public int count = 0;
        object sonSayim;

        /// <summary>
        /// Counts down once a second on the main thread until zero or until isEnabled goes false; a
        /// new countdown ends the one before it.
        /// </summary>
        public void StartCountDown(int seconds, Action everySecond, Action atZero)
        {
            count = seconds;
            object sayim = sonSayim = new object();
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (!isEnabled || sayim != sonSayim) return false;
                count--;
                everySecond?.Invoke();
                if (count > 0) return true;
                atZero?.Invoke();
                return false;
            });
        }

        public static int MinuteToSeconds(int minute)
        {
            return minute * 60;
        }

        /// <summary>
        /// 3725 gives "01:02:05".
        /// </summary>
        public static string SecondsTo_HourMinuteSeconds(int seconds)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
        }
    }
}
