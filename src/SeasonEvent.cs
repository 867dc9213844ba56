/*
 * A serializable season record with start and end dates. Its ThemeEventContent is loaded lazily
 * from Resources "Data/SeasonEvents/<season>", and only while the application is playing. IsActive
 * tests whether the current time lies between the dates. GetObject takes the first content entry
 * of a given type and looks up an object in it by id.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SeasonEvent
{
	public enum Seasons
	{
		Spring,
		Summer,
		Autumn,
		Winter
	}

    [SerializeField]
	private Seasons season;
	private ThemeEventContent themeEventContent;
    [SerializeField]
    private Date startDate = new Date();
    [SerializeField]
    private Date endDate = new Date();

    public SeasonEvent(Seasons _season)
    {
        season = _season;
    }

    public Seasons Season { get { return season; } set { season = value; } }
	public Date StartDate { get { return startDate; } }
	public Date EndDate { get { return endDate; } }
    public List<ThemeEventData> ThemeEventData { get { return this.ThemeEventContent != null ? this.ThemeEventContent.ThemeEventData : null; } }
	public ThemeEventContent ThemeEventContent
	{
		get
		{
			// Outside play mode nothing is loaded, so the field stays as it is.
			if (themeEventContent.IsNullOrEmpty() && themeEventContent.IsNullOrEmpty() && Application.isPlaying)
			{
				themeEventContent = Resources.Load<ThemeEventContent>(string.Format("Data/SeasonEvents/{0}", season));
			}

			return themeEventContent;
		}
	}

	public bool IsActive
	{
		get
		{
			return TimeData.IsWithinDates(startDate, endDate);
		}
	}

	public T GetObject<T>(ThemeEventData.Types type, string id) where T : Object
	{
	    // Relies on both the content and an entry of that type existing; otherwise Find or the
	    // call on its result throws.
	    return (T) (object) ThemeEventData.Find(t => t.Type == type).GetObject<T>(id);
	}

	public void Clear()
	{
	}
}
