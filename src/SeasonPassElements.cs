/*
 * Lists the season-pass seasons with their date ranges and reward elements, loaded once from the
 * Resources asset SeasonPass. GetCurrentSeason picks the season whose range contains today's local
 * date. Each season reports the days left until its end.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/SeasonPassElements", order = 1)]
public class SeasonPassElements : ScriptableObject
{
    public SeasonData[] seasons;

    private static SeasonPassElements inst;
    public static SeasonPassElements Inst
    {
        get
        {
            if (inst==null)
            {
                inst = Resources.Load<SeasonPassElements>("SeasonPass");
            }
            return inst;
        }
    }

    public float roundsPerSeasonPassElement = 1f;


    public SeasonData GetCurrentSeason()
    {
        for (int i=0;i<seasons.Length;i++)
        {
            // System.DateTime throws ArgumentOutOfRangeException for impossible fields, such as a
            // month left at its default of 0.
            System.DateTime seasonStart = new System.DateTime(seasons[i].startYear, seasons[i].startMonth, seasons[i].startDay);
            System.DateTime seasonEnd = new System.DateTime(seasons[i].endYear, seasons[i].endMonth, seasons[i].endDay);
            System.DateTime dtToday = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);

            // Both ends are inclusive and only dates are compared. The first matching season in
            // array order wins, and null means no season is running.
            if (System.DateTime.Compare(dtToday,seasonStart)>=0 && System.DateTime.Compare(dtToday, seasonEnd) <= 0)
            {
                return seasons[i];
            }
        }
        return null;
    }

}

[System.Serializable]
public class SeasonData
{
    public string seasonName;
    public int startDay;
    public int startMonth;
    public int startYear;

    [Space]
    public int endDay;

    public int endMonth;
    public int endYear;

    [Space]
    public SeasonPassDropElement[] elements;

    public int DaysRemaining
    {
        get
        {
            System.DateTime seasonEnd = new System.DateTime(endYear, endMonth, endDay);
            System.DateTime dtToday = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            System.TimeSpan ts = seasonEnd.Subtract(dtToday);
            // Whole days from today's local date to the end date: 0 on the last day, negative
            // afterwards.
            return (int)ts.TotalDays;
        }
    }
}

[System.Serializable]
public class SeasonPassDropElement
{
    public SeasonPassElementType elementType;
    public int amount;
    public int id;

    public SeasonPassDropElement()
    {

    }

    /// <summary>
    /// The id parameter comes before amount here, the reverse of the field order.
    /// </summary>
    public SeasonPassDropElement(SeasonPassElementType type, int id, int amount)
    {
        elementType = type;
        this.id = id;
        this.amount = amount;
    }

}
