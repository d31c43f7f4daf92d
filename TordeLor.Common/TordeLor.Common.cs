/*
 * Declares the shared enums and small delegates used by the component, versioning and
 * serialization code. It also declares a two-way XML contract: ISupportXmlData.Serialize yields an
 * IXmlData, and that object's Deserialize gives a runtime object back.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;
using TordeLor.Common.UI;
using Ionic.Zip;

namespace TordeLor.Common
{
	public interface ISupportXmlData
	{
		IXmlData Serialize();
	}

	public interface IXmlData
	{
		object Deserialize();
	}

	/// <summary>
	/// Inside this namespace the name Action resolves to this delegate, not to System.Action.
	/// </summary>
	public delegate void Action();
	public enum Platform
	{
		WinForms,
		WPF
	}
	/// <summary>
	/// The enum is not marked [Flags], yet its members are distinct bits, so combining them needs
	/// casts.
	/// </summary>
	public enum ComponentFlags
	{
		None = 0x00,
		SupportsExecutor = 0x01,
		HasIteratedControl = 0x02,
		HasStandaloneControl = 0x04,
		// The names a component (Outlook's) gives the same flags: runs in the executor, selects
		// what a schema iterates, and has a control of its own.
		Main = SupportsExecutor,
		Source = HasIteratedControl,
		Target = HasStandaloneControl
	}
	public enum OptionValueType
	{
		None,
		Optional,
		Required
	}
	public enum LoggingLevel
	{
		None,
		Errors,
		Normal,
		Full,
		Debug,
		Profiling,
		Trace,
		Nightmare
	}

	/// <summary>
	/// Stored as a ushort so it fits the two-byte flags slot that VersionEx reads and writes.
	/// </summary>
	[Flags]
	public enum VersionFlags : ushort
	{
		None		= 0x00,
		Beta		= 0x01,
		Special		= 0x02,
		Private     = 0x04
	}

	public enum WebSource
	{
		None,

		ExecutorButton				= 1,
		ExecutorAbout				= 2,
		ExecutorUtility				= 3,

		AddinToolbar				= 10,
		AddinCompose				= 11,
		AddinRead					= 12,
		AddinUtility				= 13,
		AddinAction					= 14,
		AddinUtilityTrial			= 15,
		AddinActionTrial			= 16,
		AddinUtilityRegister		= 17,
		AddinIncompatible			= 18,

		Feedback					= 20,
		Tweaker						= 21,
	}

	public delegate void OptionAction<TKey, TValue>(TKey key, TValue value);

	public static class Shared
	{
		public enum LicenseType
		{
			LICTYPE_NONE			= 0,
			LICTYPE_SINGLE			= 1,
			LICTYPE_PROFESSIONAL	= 2,

			LICTYPE_100				= 100,

			LICTYPE_PRIVATE			= 123
		};
	}
}
