using System;

/// <summary>
/// MAPI property value types
/// </summary>
public enum OutlookValueType : int
{
	None = 0,
	Long = 3,
	Double = 5,
	Boolean = 11,
	String = 30,
	Unicode = 31,
	SysTime = 64,
	Binary = 258,
}
