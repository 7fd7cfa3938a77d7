using System;

public class TimeUtils
{
	/// <summary>
	/// Reads "year,month,day[,hour,minute,second]" split by split, e.g. "2013,5,1,12,0,0".
	/// </summary>
	public static DateTime ConvertFromStringWithSplit(string time, string split)
	{
		string[] parts = time.Split(new string[] { split }, StringSplitOptions.None);
		int[] values = new int[6];
		for (int i = 0; i < parts.Length && i < values.Length; i++)
		{
			values[i] = int.Parse(parts[i].Trim());
		}
		return new DateTime(values[0], values[1], values[2], values[3], values[4], values[5]);
	}

	/// <summary>
	/// Hours (days counted in), minutes and seconds, e.g. "26:05:09".
	/// </summary>
	public static string GetTimeString(TimeSpan span)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}
}
