/*
 * Time-windowed theme with string key-value entries.
 */
using System;
using System.Collections.Generic;

public class ThemeData{
	public string name;
	public DateTime start;
	public DateTime end;
	public Dictionary<string, string> themeDictionary = new Dictionary<string, string>();
	public bool IsActiveByTime(){
		var n = BingoPop.Get().m_time.UtcNow();
		// Adding one second keeps the whole end second active, so 12:00:00.5 still counts for an
		// end of 12:00:00.
		return (start <= n && n < end.AddSeconds(1));
	}
}
