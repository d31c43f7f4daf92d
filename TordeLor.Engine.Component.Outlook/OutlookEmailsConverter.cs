/*
 * Converts between recipient strings and IOutlookCheckEmail entries. Parsing splits the input on
 * newlines and keeps the NowName marker as it is. Entries starting with the root or contact path
 * are resolved to a contact group found in their parent folder. Every other entry goes to
 * ParseEmailEntry, a character-by-character state machine over the form "Name" [Type:Address]{hex
 * entry id}. Writing builds the same form back, escapes delimiters through ConvertEscape and joins
 * the entries with OutlookUtils.EntrySeparatorPort.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TordeLor.Engine.Component.Outlook.Properties;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;

namespace TordeLor.Engine.Component.Outlook
{
	/// <summary>
	/// Emails convertor class.
	/// </summary>
	public static class OutlookEmailsConverter
	{
		/// <summary>
		/// Parser state: Name inside double quotes, Type right after an opening bracket until a
		/// colon, Email after that colon, EntryId inside braces, End after a closing bracket or
		/// brace.
		/// </summary>
		enum EmailMode
		{
			None,
			Name,
			Type,
			Email,
			EntryId,
			End,
		}

		#region Create Emails
		/// <summary>
		/// Create email items from string
		/// </summary>
		/// <param name="logon">logon</param>
		/// <param name="str">string</param>
		/// <param name="ignoreErrors">ignore errors</param>
		/// <returns>IOutlookCheckEmail array</returns>
		public static IOutlookCheckEmail[] CreateEmailsFromString(IOutlookLogon logon, string str,
			bool ignoreErrors)
		{
			if (!String.IsNullOrEmpty(str))
			{
				return OutlookEmailsConverter.CreateEmailsFromStrings(logon,
					str.Split('\n'), ignoreErrors);
			}
			// Null or empty input yields null rather than an empty array.
			return null;
		}

		/// <summary>
		/// Create email items from string array
		/// </summary>
		/// <param name="logon">logon</param>
		/// <param name="items">string array</param>
		/// <param name="ignoreErrors">ignore errors</param>
		/// <returns>IOutlookCheckEmail array</returns>
		public static IOutlookCheckEmail[] CreateEmailsFromStrings(IOutlookLogon logon, string[] items,
			bool ignoreErrors)
		{
			// Any exception while building the list, including a group that cannot be resolved,
			// discards the whole batch: with ignoreErrors the method returns null, otherwise it
			// rethrows wrapped in ErrorObject.Exception.
			try
			{
				if (items != null && items.Length > 0)
				{
					List<IOutlookCheckEmail> emails = new List<IOutlookCheckEmail>();
					for (int i = 0; i < items.Length; ++i)
					{
						if (!String.IsNullOrEmpty(items[i]))
						{
							if (items[i] == OutlookUtils.NowName)
							{
								emails.Add(new OutlookCheckEmail()
								{
									Address = OutlookUtils.NowName
								});
							}
							else if (items[i].StartsWith(OutlookUtils.RootPath) || items[i].StartsWith(OutlookUtils.ContactPath))
							{
								// Outlook Contact Group or Contact Folder
								IOutlookStorageObject obj = (logon != null) ? (IOutlookStorageObject)
									OutlookItemsConverter.CreateItemFromString(logon, items[i], 
									ignoreErrors) : null;
								// A path with more than two segments is resolved by opening its
								// parent folder, listing that folder's subgroups and matching the
								// last segment by name. The continue skips the throw below, which
								// fires whenever no logon was given or any step of this lookup
								// finds nothing.
								if (obj != null && obj.FullPath.Count > 2)
								{
									IOutlookFolderInfo info = logon.FolderLoader.GetFolderFromFullPath(obj.ParentPath, false);
									if (info != null)
									{
										IOutlookAddressCollection col = logon.FolderLoader.GetSubGroups(info);
										if (col != null)
										{
											IOutlookAddress adr = col.SearchItemByName(obj.PathName);
											if (adr != null)
											{
												emails.Add(new OutlookCheckEmail()
												{
													Address = adr.OriginalAddress,
													Name = adr.DisplayName,
													Type = adr.Type,
													EntryId = ((IOutlookObject)adr).EntryId,
												});
												continue;
											}
										}
									}
								}
								throw new Exception(String.Format(
									Resources.Fmt1FailedOpenContactGroup, items[i]));
							}
							else
							{
								string strName;
								string strType;
								string strEmail;
								byte[] entryId;
								OutlookEmailsConverter.ParseEmailEntry(items[i], out strName, out strType, out strEmail, out entryId);
								// Entries whose address came out empty, such as bare text without
								// NowName, are kept only when their type is the contact type.
								if (!String.IsNullOrEmpty(strEmail) || strType == OutlookUtils.ContactType)
								{
									OutlookCheckEmail emailItem = new OutlookCheckEmail()
									{
										Address = strEmail,
										Name = strName,
										Type = strType,
										EntryId = entryId,
									};
									// For Exchange entries the address is also stored in Email, so
									// writing them back emits [address] with no type prefix.
									if (emailItem.Type == OutlookUtils.ExchangeAddressType)
									{
										emailItem.Email = strEmail;
									}
									emails.Add(emailItem);
								}
							}
						}
					}
					return emails.ToArray();
				}
			}
			catch (Exception exception)
			{
				if (!ignoreErrors)
				{
					throw new ErrorObject.Exception(exception);
				}
			}
			return null;
		}

		/// <summary>
		/// Create email from string
		/// </summary>
		/// <param name="logon">logon</param>
		/// <param name="str">string</param>
		/// <param name="ignoreErrors">ignore errors</param>
		/// <returns>IOutlookCheckEmail, or null if an error occurs.</returns>
		public static IOutlookCheckEmail CreateEmailFromString(IOutlookLogon logon, string str,
			bool ignoreErrors)
		{
			// Only a connected logon with non-empty input is converted, and only the first
			// resulting entry is returned; every other case gives null.
			if ((logon != null) && logon.IsConnected && !String.IsNullOrEmpty(str))
			{
				IOutlookCheckEmail[] items = OutlookEmailsConverter.CreateEmailsFromString(logon, str, ignoreErrors);
				if (items != null && items.Length > 0)
				{
					return items[0];
				}
			}
			return null;
		}
		#endregion // Create Emails

		#region Create Strings
		/// <summary>
		/// Create string from emails
		/// </summary>
		/// <param name="logon">logon</param>
		/// <param name="items">items</param>
		/// <returns>string</returns>
		public static string CreateStringFromEmails(IOutlookLogon logon, IOutlookCheckEmail[] items)
		{
			string[] strItems = OutlookEmailsConverter.CreateStringsFromEmails(logon, items);
			if (strItems == null)
			{
				return null;
			}
			return String.Join(OutlookUtils.EntrySeparatorPort, strItems);
		}

		/// <summary>
		/// Create strings from emails
		/// </summary>
		/// <param name="logon">logon</param>
		/// <param name="items">items</param>
		/// <returns>string array</returns>
		public static string[] CreateStringsFromEmails(IOutlookLogon logon, IOutlookCheckEmail[] items)
		{
			List<string> list = new List<string>();
			if (items != null)
			{
				StringBuilder sb = new StringBuilder();
				foreach (IOutlookCheckEmail email in items)
				{
					if (email.Address == OutlookUtils.NowName)
					{
						list.Add(OutlookUtils.NowName);
					}
					else
					{
						// A lone contact-type entry is looked up by entry id as a personal group,
						// and any path found is written in place of the bracket form. The continue
						// leaves sb clean because nothing has been appended yet for this entry.
						if (items.Length == 1 && items[0].Type == OutlookUtils.ContactType)
						{
							// Contactsの場合、対応する連絡先のパスが取れず、IsGroupが常にfalseになるため、それへの対処。
							string path = logon.AddressLoader.GetPersonalGroupPath(items[0].EntryId);
							if (!String.IsNullOrEmpty(path))
							{
								list.Add(path);
								continue;
							}
						}

						if (!String.IsNullOrEmpty(email.Name))
						{
							sb.Append(@"""");
							OutlookEmailsConverter.ConvertEscape(sb, email.Name.Trim('"'));
							sb.Append(@"""");
							sb.Append(' ');
						}
						if (!String.IsNullOrEmpty(email.Email))
						{
							sb.Append('[');
							OutlookEmailsConverter.ConvertEscape(sb, email.Email);
							sb.Append(']');
						}
						else
						{
							sb.Append('[');
							if (!String.IsNullOrEmpty(email.Type) && email.Type != OutlookUtils.ExchangeAddressType)
							{
								OutlookEmailsConverter.ConvertEscape(sb, email.Type);
								sb.Append(':');
							}
							if (!String.IsNullOrEmpty(email.Address))
							{
								OutlookEmailsConverter.ConvertEscape(sb, email.Address);
							}
							sb.Append(']');
						}
						if (email.EntryId != null)
						{
							sb.Append('{');
							sb.Append(OutlookUtils.ConvertBytesToHexString(email.EntryId));
							sb.Append('}');
						}
						// The shared builder is cleared after each entry so the next one starts
						// empty.
						if (sb.Length > 0)
						{
							list.Add(sb.ToString());
							sb.Length = 0;
						}
					}
				}
			}
			return list.ToArray();
		}
		#endregion // Create Strings

		#region Crack ODBC Email
		private static void ParseEmailEntry(string str, out string name, out string type, out string email,
			out byte[] entryId)
		{
			// nMode is the read position in str, not an EmailMode.
			int nMode = 0;
			bool bEscaped = false;
			StringBuilder sb = new StringBuilder();
			EmailMode emailMode = EmailMode.None;
			name = String.Empty;
			email = String.Empty;
			// Type falls back to the Exchange address type when the entry has no "Type:" prefix.
			type = OutlookUtils.ExchangeAddressType;
			entryId = null;

			for (; nMode < str.Length; ++nMode)
			{
				// The character after the escape marker is appended literally, whatever it is.
				if( bEscaped )
				{
					bEscaped = false;
					sb.Append(str[nMode]);
					continue;
				}

				switch (str[nMode])
				{
				case '"':
					if (emailMode == EmailMode.None)
					{
						emailMode = EmailMode.Name;
					}
					else if (emailMode == EmailMode.Name)
					{
						emailMode = EmailMode.None;
					}
					continue;
				// A colon outside Type mode is dropped, so an unescaped colon in a name or address
				// disappears.
				case ':':
					if (emailMode == EmailMode.Type)
					{
						if (sb.Length > 0)
						{
							type = sb.ToString().Trim();
							sb.Length = 0;
						}
						emailMode = EmailMode.Email;
					}
					continue;
				case '<':
				case '[':
					if (sb.Length > 0)
					{
						name = sb.ToString().Trim();
						sb.Length = 0;
					}
					emailMode = EmailMode.Type;
					continue;
				case '>':
				case ']':
					if (sb.Length > 0)
					{
						if (emailMode == EmailMode.Type && !String.IsNullOrEmpty(email))
						{
							type = sb.ToString().Trim();
						}
						else
						{
							email = sb.ToString().Trim();
						}
						sb.Length = 0;
					}
					emailMode = EmailMode.End;
					continue;
				case '{':
					sb.Length = 0;
					emailMode = EmailMode.EntryId;
					continue;

				case '}':
					// Empty braces leave entryId null and the mode unchanged.
					if (sb.Length > 0)
					{
						entryId = OutlookUtils.ConvertHexStringToBytes(sb.ToString().Trim());
						sb.Length = 0;
						emailMode = EmailMode.End;
					}
					continue;
				
				case TordeLor.Common.Globals.SpecialSeparator:
					bEscaped = true;
					continue;

				default:
					break;
				}

				// Append
				sb.Append(str[nMode]);
			}

			// Text outside any delimiters counts as the address only if it contains NowName.
			if (emailMode == EmailMode.None && sb.Length > 0)
			{
				string begin = sb.ToString();
				if (begin.Contains(OutlookUtils.NowName))
				{
					email = begin;
				}
			}
		}

		/// <summary>
		/// Every occurrence of each special character is prefixed with OutlookUtils.EscapeDataPort
		/// before the text is appended; null or empty text appends nothing.
		/// </summary>
		private static void ConvertEscape(StringBuilder sb, string str)
		{
			if (!String.IsNullOrEmpty(str))
			{
				for (int i = 0; i < OutlookEmailsConverter.specialChars.Length; ++i)
				{
					str = str.Replace(OutlookEmailsConverter.specialChars[i],
						OutlookUtils.EscapeDataPort + OutlookEmailsConverter.specialChars[i]);
				}
				sb.Append(str);
			}
		}

		/// <summary>
		/// These are the entry-form delimiters plus | and backslash, which ConvertEscape escapes
		/// when writing.
		/// </summary>
		private static readonly string[] specialChars = new string[]
		{
			"\"", ":", "<", ">",
			"{", "}", "[", "]", 
			"|", "\\",
		};
		#endregion // Crack ODBC Email
	}
}
