/*
 * Reports whether the game was already checked earlier on the current local day, using a
 * Year-Month-Day string with no zero padding that is kept in PlayerPrefs under TodayDate.
 */
using UnityEngine;

public class DateManager
{
    public static bool IsToday()
    {
        string date = string.Empty; // 当前日期时间
        if (!PlayerPrefs.HasKey("TodayDate"))
        {
            // On the first call ever, today's date is stored and false is returned.
            date = string.Format("{0}-{1}-{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            Debug.Log(date);
            PlayerPrefs.SetString("TodayDate", date);
            return false;
        }
        else
        {
            date = string.Format("{0}-{1}-{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            string savedDate = PlayerPrefs.GetString("TodayDate");
            if (date.Equals(savedDate))
            {
                return true;
            }
            else
            {
                // On a new day the stored date is overwritten, so a second call on that same day
                // returns true.
                PlayerPrefs.SetString("TodayDate", date);
                return false;
            }
        }
    }
}
