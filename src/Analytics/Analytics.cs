/*
 * Enums for analytics user gender, logging verbosity and event-record outcomes.
 */
using UnityEngine;

namespace Analytics
{
	public enum UserGender
	{
		None,
		Male,
		Female
	}
	
	public enum LogLevel
	{
		None,
		CriticalOnly,
		Debug
			,All
	}
	
	public enum EventRecordStatus
	{
		Failed,
		Recorded,
		UniqueCountExceeded,
		ParamsCountExceeded,
		LogCountExceeded,
		LoggingDelayed
					
	}
}
