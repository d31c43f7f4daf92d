/*
 * Holds Outlook's category list and converts it to and from XML. Deserialize clears the current
 * state and then reads the stream from its start. It takes list-wide values from a categories
 * element and adds one entry for each named category element. Serialize writes the same shape back
 * as UTF-8, and each entry writes its own element. The Parse helpers read one attribute each and
 * fall back to empty text, zero or a fixed date when that attribute is absent, so partial XML
 * still loads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public class OutlookCategoryList : IOutlookCategoryList
	{
		private string _Default;

		private int _LastSavedSession;

		private DateTime _LastSavedTime;

		private List<IOutlookCategory> _Categories;

		internal int lastSavedSession
		{
			get
			{
				return _LastSavedSession;
			}
			set
			{
				_LastSavedSession = value;
			}
		}

		internal DateTime lastSavedTime
		{
			get
			{
				return _LastSavedTime;
			}
			set
			{
				_LastSavedTime = value;
			}
		}

		public virtual string Default
		{
			get
			{
				return _Default;
			}
			set
			{
				_Default = value;
			}
		}

		/// <summary>
		/// The list is created on first read, so callers never see null. Deserialize clears and
		/// refills this same instance.
		/// </summary>
		public virtual List<IOutlookCategory> Categories
		{
			get
			{
				if (_Categories == null)
				{
					_Categories = new List<IOutlookCategory>();
				}
				return _Categories;
			}
		}

		/// <summary>
		/// The round-trip format keeps the DateTime kind and full precision, so ParseDate can read
		/// the value back.
		/// </summary>
		public static string DateTimeFormat = "o";

		public OutlookCategoryList()
		{
			Default = string.Empty;
			// This is the same fallback date that ParseDate uses, so a new list and one loaded
			// without a lastSavedTime attribute hold the same value.
			DateTime dateTime = DateTime.FromOADate(-109205.0);
			lastSavedTime = dateTime;
			DateTime.SpecifyKind(lastSavedTime, DateTimeKind.Utc);
		}

		internal void Deserialize(DataStream data)
		{
			OutlookCategory outlookCategory = null;
			XmlTextReader xmlTextReader;
			checked
			{
				string text = null;
				Default = string.Empty;
				Categories.Clear();
				// Rewinding first means a stream just written by Serialize, or one already read,
				// is parsed from its first byte.
				data.Position = 0L;
				xmlTextReader = new XmlTextReader(data);
				// DTDs are ignored and no resolver is set, so no outside entities are fetched
				// while reading.
				xmlTextReader.DtdProcessing = DtdProcessing.Ignore;
				xmlTextReader.XmlResolver = null;
				// Malformed XML ends the loop without an error reaching the caller, and categories
				// read before the bad spot stay in the list.
				try
				{
					while (xmlTextReader.Read())
					{
						if (xmlTextReader.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						if (xmlTextReader.Name == "categories" && xmlTextReader.HasAttributes)
						{
							Default = ParseString(xmlTextReader, "default");
							lastSavedSession = ParseInt(xmlTextReader, "lastSavedSession");
							lastSavedTime = ParseDate(xmlTextReader, "lastSavedTime");
						}
						if (xmlTextReader.Name == "category" && xmlTextReader.HasAttributes)
						{
							text = ParseString(xmlTextReader, "name");
							// Names are trimmed and blank ones are dropped, so an element with
							// name="  " adds nothing.
							text = text.Trim();
							if (!string.IsNullOrEmpty(text))
							{
								outlookCategory = new OutlookCategory();
								outlookCategory.Name = text;
								outlookCategory.Color = ParseInt(xmlTextReader, "color");
								outlookCategory.KeyboardShortcut = ParseInt(xmlTextReader, "keyboardShortcut");
								outlookCategory.usageCount = ParseInt(xmlTextReader, "usageCount");
								outlookCategory.lastSessionUsed = ParseInt(xmlTextReader, "lastSessionUsed");
								outlookCategory.lastTimeUsedNotes = ParseDate(xmlTextReader, "lastTimeUsedNotes");
								outlookCategory.lastTimeUsedJournal = ParseDate(xmlTextReader, "lastTimeUsedJournal");
								outlookCategory.lastTimeUsedContacts = ParseDate(xmlTextReader, "lastTimeUsedContacts");
								outlookCategory.lastTimeUsedTasks = ParseDate(xmlTextReader, "lastTimeUsedTasks");
								outlookCategory.lastTimeUsedCalendar = ParseDate(xmlTextReader, "lastTimeUsedCalendar");
								outlookCategory.lastTimeUsedMail = ParseDate(xmlTextReader, "lastTimeUsedMail");
								outlookCategory.lastTimeUsed = ParseDate(xmlTextReader, "lastTimeUsed");
								if (!string.IsNullOrEmpty(text = ParseString(xmlTextReader, "guid")))
								{
									outlookCategory.Guid = new Guid(text);
								}
								Categories.Add(outlookCategory);
							}
						}
					}
				}
				catch (XmlException)
				{
				}
			}
		}

		internal DataStream Serialize()
		{
			DataStream dataStream = new DataStream();
			checked
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
				stringBuilder.Append("");
				// Default is escaped before it goes into the attribute, so "A&B" is written as
				// A&amp;B.
				stringBuilder.AppendFormat("<categories default=\"{0}\"", System.Security.SecurityElement.Escape(Default));
				stringBuilder.AppendFormat(" lastSavedSession=\"{0}\"", lastSavedSession);
				DateTime dateTime = lastSavedTime;
				stringBuilder.AppendFormat(" lastSavedTime=\"{0}\"", dateTime.ToString(DateTimeFormat));
				stringBuilder.AppendFormat(" xmlns=\"{0}\">", "CategoryList.xsd");
				stringBuilder.AppendLine();
				List<IOutlookCategory>.Enumerator enumerator = Categories.GetEnumerator();
				if (enumerator.MoveNext())
				{
					do
					{
						// Each entry must be an OutlookCategory, since it is cast before it writes
						// itself. Each entry's element is preceded by a tab.
						OutlookCategory outlookCategory = (OutlookCategory)enumerator.Current;
						stringBuilder.Append("\t");
						outlookCategory.Serialize(stringBuilder);
					}
					while (enumerator.MoveNext());
				}
				stringBuilder.Append("</categories>");
				byte[] bytes = Encoding.UTF8.GetBytes(stringBuilder.ToString());
				dataStream.Write(bytes, 0, bytes.Length);
				return dataStream;
			}
		}

		internal string ParseString(XmlReader reader, string key)
		{
			string text = string.Empty;
			string attribute = reader.GetAttribute(key);
			if (attribute != null)
			{
				text = attribute;
			}
			return text;
		}

		internal int ParseInt(XmlReader reader, string key)
		{
			int result = 0;
			string attribute = reader.GetAttribute(key);
			if (attribute != null)
			{
				// When the text is missing or unparsable, the result stays 0. For example, "12x"
				// gives 0.
				int.TryParse(attribute, out result);
			}
			return result;
		}

		internal DateTime ParseDate(XmlReader reader, string key)
		{
			DateTime dateTime = DateTime.FromOADate(-109205.0);
			DateTime result = dateTime;
			DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
			string attribute = reader.GetAttribute(key);
			if (attribute != null)
			{
				// When the text is present but unparsable, TryParse sets result to
				// DateTime.MinValue instead of keeping the fallback. Parsed values that carry a
				// zone offset are converted to UTC.
				DateTime.TryParse(attribute, null, DateTimeStyles.AdjustToUniversal, out result);
			}
			return result;
		}
	}
}
