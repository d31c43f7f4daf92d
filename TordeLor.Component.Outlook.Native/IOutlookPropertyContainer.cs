using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook property container object.
	/// </summary>
	[Guid("2BF54A5F-93CB-44AD-88FE-5536BD6556C5")]
	public interface IOutlookPropertyContainer
	{
		/// <summary>
		/// Gets value indicating that this property item container is dirty (object was changed).
		/// </summary>
		bool IsDirty { get; set; }

		/// <summary>
		/// Sets value of <b>Integer</b> item in this property container.
		/// </summary>
		/// <param name="tag">Tag identifier of property item to set.</param>
		/// <param name="value">New integer value to set.</param>
		void Set(uint tag, int value);

		/// <summary>
		/// Sets value of <b>Binary</b> item in this property container.
		/// </summary>
		/// <param name="tag">Tag identifier of property item to set.</param>
		/// <param name="value">New binary value to set.</param>
		void Set(uint tag, byte[] value);

		/// <summary>
		/// Sets value of <b>Unicode string</b> item in this property container.
		/// </summary>
		/// <param name="tag">Tag identifier of property item to set.</param>
		/// <param name="value">New Unicode string value to set.</param>
		void Set(uint tag, string value);

		/// <summary>
		/// Get Unicode string of property item.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <returns><c>String</c> value of property item.</returns>
		string GetString(uint tag);

		/// <summary>
		/// Initializes new value of <b>object</b> in property container if it is not existing.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <param name="value">Property value.</param>
		/// <returns><c>Object</c> that implements <c>IOutlookProperty</c> interface,
		/// this may be new, or old existing object.</returns>
		IOutlookProperty Init(uint tag, IOutlookProperty value);

		/// <summary>
		/// Initializes new value of <b>int32</b> in property container if it is not existing.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <param name="value">Integer value to set.</param>
		/// <returns><c>Object</c> that implements <c>IOutlookProperty</c> interface,
		/// this may be new, or old existing object.</returns>
		IOutlookProperty Init(uint tag, int value);

		/// <summary>
		/// Initializes new value of <b>Binary</b> in property container if it is not existing.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <param name="value">New binary value to set.</param>
		/// <returns><c>Object</c> that implements <c>IOutlookProperty</c> interface,
		/// this may be new, or old existing object.</returns>
		IOutlookProperty Init(uint tag, byte[] value);

		/// <summary>
		/// Initializes new value of <b>Unicode string</b> in property container if it is not existing.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <param name="value">New Unicode string value to set.</param>
		/// <returns><c>Object</c> that implements <c>IOutlookProperty</c> interface,
		/// this may be new, or old existing object.</returns>
		IOutlookProperty Init(uint tag, string value);

		/// <summary>
		/// Get Binary data of property item.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <returns><c>Bytes</c> value of property item.</returns>
		byte[] GetBinary(uint tag);

		/// <summary>
		/// Get <c>int32</c> of property item.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <returns><c>Integer</c> value of property item.</returns>
		int GetLong(uint tag);

		/// <summary>
		/// Copies source property items from this container to target container.
		/// </summary>
		/// <param name="sourceTag">Tag of source property item.</param>
		/// <param name="targetProps">Target container.</param>
		/// <param name="targetTag">Tag of target property item.</param>
		/// <returns><c>Object</c> that implements <c>IOutlookProperty</c> interface,
		/// this may be new, or existing object.</returns>
		/// <remarks>Runtime class <c>OutlookPropertyContainer</c>, that supports this interface, can use the runtime
		/// class <c>OutlookProperty</c> to represent properties in container.</remarks>
		IOutlookProperty CopyTo(uint sourceTag, IOutlookPropertyContainer targetProps, uint targetTag);

		/// <summary>
		/// Get property item from this container.
		/// </summary>
		/// <param name="tag">Tag identifier of property item.</param>
		/// <returns><c>Object</c> that implements <c>IOutlookProperty</c> interface,
		/// this may be new, or existing object.</returns>
		IOutlookProperty GetProperty(uint tag);
	}
}
