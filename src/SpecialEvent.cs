/*
 * Describes one timed special event and finds the one running now. Every event asset in the
 * Special Events Resources folder, plus the NoEvent asset, is loaded on the first CurrentEvent
 * access. Each later access compares the current UTC time against every event's window, which has
 * hour precision.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialEvent", menuName = "ScriptableObjects/SpecialEvent", order = 1)]
public class SpecialEvent : ScriptableObject
{
    public int startHour;
    public int startDay;
    public int startMonth;
    public int startYear;

    public int endHour;
    public int endDay;
    public int endMonth;
    public int endYear;

    public string eventTitle;
    [TextArea(3, 8)]
    public string eventText;

    public SpecialEventType eventType;

    private static SpecialEvent[] allEvents;
    private static SpecialEvent noEvent;

    public static SpecialEvent CurrentEvent
    {
        get
        {

            if (allEvents == null)
            {
                allEvents = Resources.LoadAll<SpecialEvent>("Special Events");
                noEvent = Resources.Load<SpecialEvent>("Special Events/NoEvent");
            }

            // Start and end are built without a time zone and compared by ticks, so their fields
            // are read as UTC; both ends are inclusive.
            System.DateTime now = System.TimeZoneInfo.ConvertTimeToUtc(System.DateTime.Now);

            for (int i = 0; i < allEvents.Length; i++)
            {

                // Events of type NONE are skipped. Among the rest, the first in load order whose
                // window contains now wins; otherwise noEvent is returned.
                if (allEvents[i].eventType != SpecialEventType.NONE)
                {
                    System.DateTime startDateTime = new System.DateTime(allEvents[i].startYear, allEvents[i].startMonth, allEvents[i].startDay, allEvents[i].startHour,0,0);
                    System.DateTime endDateTime = new System.DateTime(allEvents[i].endYear, allEvents[i].endMonth, allEvents[i].endDay, allEvents[i].endHour, 0, 0);

                    if (now.Ticks >= startDateTime.Ticks && now.Ticks <= endDateTime.Ticks)
                    {
                        return allEvents[i];
                    }

                }
            }

            return noEvent;
        }
    }


}
