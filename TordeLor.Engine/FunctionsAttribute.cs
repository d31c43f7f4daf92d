using System;

namespace TordeLor.Engine
{
	/// <summary>
	/// Marks the class whose public static methods returning ConnectorType are an assembly's
	/// functions (see Function.Initialize).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class FunctionsAttribute : Attribute
	{
	}
}
