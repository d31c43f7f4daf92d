/*
 * Converts between lines of text and Outlook check items that select recipients, address books or
 * accounts. Parsing goes through CreateItemsFromStrings. Each line is '*', a bare user entry (a
 * name with a bracketed address, or an entry id in triple braces), or a slash- or backslash-led
 * path whose segments become folders appended to a new check item. The '≡' character is a mark
 * inside segments: it escapes braces and backslashes in names, and at a segment's end it selects a
 * lighter check state. Writing goes through CreateStringsFromItems, which builds lines in the same
 * form. Objects made on the way are registered with a ComCleaner and taken back out with Remove
 * only when they are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook.Properties;

namespace TordeLor.Engine.Component.Outlook
{
    public static class OutlookAddressConverter
    {
        #region --- text settings ---

        /// <summary>
        /// Matches an item path. It allows an optional leading {id} of letters and digits, then
        /// segments split by '/' or '\' and collected in group st, then an optional trailing braced
        /// part with a name (nm) and/or a bracketed address (rc). ExplicitCapture keeps only the
        /// named groups.
        /// </summary>
        private static readonly Regex RegexItemPathExtended =
            new Regex(@"^(?:\{(?<id>[\p{N}\p{Ll}\p{Lu}]+)\})?(?:(?:[\\/]\{(?<st>@-?\d+)\})|(?:[/\\](?<st>.+?(?=\{|/|\\|$)))|(?<st>[^[\\/]+?(?=[\\/]))|/|\\|(?<st>.*?(?=\{|/|\\|$)))*?(?:\{(?:(?:(?<nm>.+(?=\[))?\[(?<rc>[\p{L}\p{Sm}]+:[\p{L}\p{N}\p{Pc}\p{Pd}]+\.[\p{L}\p{N}\p{Pc}\p{Pd}\p{Pi}-\p{Pe}.]+@(?:(?:(?:[\p{L}\p{N}\p{Pc}\p{Pd}]+\.)+[\p{L}\p{N}\p{Pc}\p{Pd}]+)|(?:\[[\d.]+\])))\])|(?<nm>.+))\})?$",
                RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        /// <summary>
        /// Used for backslash-led lines; built from the text and options of RegexItemPathExtended,
        /// with each '≡' in that text replaced by a backslash.
        /// </summary>
        private static readonly Regex RegexItemPathOriginal =
            new Regex(RegexItemPathExtended.ToString().Replace("≡", "\\"), RegexItemPathExtended.Options);

        /// <summary>
        /// Matches a whole user entry: either an entry id in triple braces (group e), or an address
        /// in square brackets (rc) optionally preceded by a name and a space (n).
        /// </summary>
        private static readonly Regex RegexUserData =
            new Regex(@"^(?:\{\{\{(?<e>.+?)\}\}\}|(?:(?<n>.+) )?\[(?<rc>.+)\])$",
                RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// Finds an '@' that directly follows '] '; used only when lines are written.
        /// </summary>
        private static readonly Regex RegexReplaceUserMail = new Regex(@"(?<=\] )@", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        #endregion

        #region --- public methods ---

        public static IRJCheckItem[] CreateItemsFromString(string str, bool ignoreErrors)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Splits on CR or LF with empty entries removed, so CRLF pairs and blank lines add
                // no items; null or empty text returns null, not an empty array.
                return CreateItemsFromStrings(str.Split(new string[] {"\r", "\n"}, StringSplitOptions.RemoveEmptyEntries), ignoreErrors);
            }
            return null;
        }

        /// <summary>
        /// Parses each line into one check item, or into several for the address book case, and
        /// keeps them in order. With ignoreErrors a bad line is skipped; without it the first bad
        /// line throws and nothing is returned.
        /// </summary>
        public static IRJCheckItem[] CreateItemsFromStrings(string[] strings, bool ignoreErrors)
        {
            if (strings == null || strings.Length == 0)
            {
                return null;
            }
            var items = new List<IRJCheckItem>();
            using (var comCleaner = new ComCleaner())
            {
                var manager = StaticLoaders.Manager;
                foreach (var str in strings)
                {
                    if(string.IsNullOrEmpty(str))
                    {
                        continue;
                    }
                    // A lone '*' becomes an item with UserAddress '*', which is the form
                    // CreateStringsFromItems writes back as '*'.
                    if (str == "*")
                    {
                        var checkItem = (IRJCheckItem)manager.CreateObject(OutlookObjectType.CheckItem);
                        checkItem.UserAddress = str;
                        items.Add(checkItem);
                    }
                    else
                        if (str[0] != '/' && str[0] != '\\')
                        {
                            // A line not led by a slash is a bare user entry, read by
                            // ConvertItemPathUserData.
                            var checkItem = (IRJCheckItem)manager.CreateObject(OutlookObjectType.CheckItem);
                            if (ConvertItemPathUserData(str, checkItem, false))
                            {
                                items.Add(checkItem);
                            }
                            else
                                if (!ignoreErrors)
                                {
                                    throw new Exception(string.Format(Resources.Fmt1InvalidPath, str));
                                }
                        }
                        else
                        {
                            // Lines led by '/' use the extended pattern; those led by '\' use the
                            // original one.
                            var match = str[0] == '/' ? RegexItemPathExtended.Match(str) : RegexItemPathOriginal.Match(str);
                            if (!match.Success)
                            {
                                if (ignoreErrors)
                                {
                                    continue;
                                }
                                throw new Exception(string.Format(Resources.Fmt1InvalidPath, str));
                            }
                            var idGroup = match.Groups["id"];
                            // id is both a flag and an offset: it is 1 when the leading braced
                            // group matched, and then the first st capture is taken as the
                            // container path and left out of captures.
                            var id = idGroup.Success ? 1 : 0;
                            var rcGroup = match.Groups["rc"];
                            var isRecipient = rcGroup.Success;
                            // recipientMode collects the parse result; it stays registered with
                            // the cleaner unless it is added to items through comCleaner.Remove at
                            // the end.
                            var recipientMode = comCleaner.Get<IRJCheckItem>((IRJCheckItem)manager.CreateObject(OutlookObjectType.CheckItem));
                            string path = null;
                            Capture[] captures = null;
                            var st = match.Groups["st"];
                            if (st.Success)
                            {
                                var userDataCount = 0;
                                // The last segment is tried as user data only when no recipient
                                // matched in the trailing braces and there is a segment besides
                                // the id one. A last segment ending in '≡' is a container mark and
                                // stays a folder.
                                if (!isRecipient && (id==0 || st.Captures.Count>1))
                                {
                                    var last = st.Captures[st.Captures.Count - 1].Value;
                                    if (!last.EndsWith("≡"))
                                    {
                                        if (ConvertItemPathUserData(last, recipientMode, false))
                                        {
                                            userDataCount = 1;
                                        }
                                        else
                                        {
                                            if (ignoreErrors)
                                            {
                                                continue;
                                            }
                                            throw new Exception(string.Format(Resources.Fmt1InvalidPath, str));
                                        }
                                    }
                                }
                                // Example: id 1, userDataCount 1 and three st captures give length
                                // 1, so captures holds only st.Captures[1].
                                var length = st.Captures.Count - id - userDataCount;
                                if(length > 0)
                                {
                                    captures = new Capture[length];
                                    for (var i = id; i < st.Captures.Count - userDataCount; i++)
                                    {
                                        captures[i-id] = st.Captures[i];
                                    }
                                }
                                // With a leading id group, the first segment is the container path
                                // (root or account).
                                if(id > 0)
                                {
                                    path = st.Captures[0].Value;
                                }
                            }
                            if (path != null)
                            {
                                // cleaned is true only when the container stands alone (no further
                                // segments, no recipient) and ended in '≡'. The mark is then
                                // stripped and the container gets SimpleCheck instead of
                                // CompleteCheck.
                                var cleaned = captures == null && !isRecipient && TrimContainerMark(ref path);
                                // A lone '≡' container means the root. With no more segments the
                                // root itself is fully checked; otherwise the remaining segments
                                // are repeated under every address book.
                                if (path == "≡" && !cleaned)
                                {
                                    if (captures == null)
                                    {
                                        recipientMode.AppendPath(null, null, OutlookFolderType.Root, OutlookItemType.Address);
                                        recipientMode.CheckState = OutlookCheckState.CompleteCheck;
                                    }
                                    else
                                    {
                                        // One clone is made per address book, each with that
                                        // book's name followed by the same captured segments;
                                        // recipientMode itself is not added.
                                        var addressBooks = comCleaner.Get<IRJAddressBookCollection>(comCleaner.Get<IRJAddressLoader>(manager.AddressLoader).AddressBooks);
                                        foreach (var addressBook in comCleaner.Items<IRJAddressBook>(addressBooks.Items))
                                        {
                                            var clone = recipientMode.Clone();
                                            clone.AppendPath(addressBook.Name, addressBook.Name, OutlookFolderType.AddressBook, OutlookItemType.Address);
                                            AppendCapturedPath(clone, captures, isRecipient);
                                            items.Add(clone);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    // '≡*' stands for the default account; if none can be
                                    // obtained, the line is skipped or rejected as ignoreErrors
                                    // says.
                                    if (path == "≡*")
                                    {
                                        var account = comCleaner.Get <IRJAccount>(manager.DefaultAccount);
                                        if(account != null)
                                        {
                                            recipientMode.AppendPath(account.Name, account.Name, OutlookFolderType.Account, OutlookItemType.Address);
                                        }
                                        else
                                        {
                                            if (ignoreErrors)
                                            {
                                                continue;
                                            }
                                            throw new Exception(Resources.StrFailedGetDefaultAccount);
                                        }
                                    }
                                    else
                                    {
                                        // Any other container is taken as an account name with
                                        // every '≡' removed, so escaped braces and backslashes
                                        // come back as written.
                                        path = path.Replace('≡'.ToString(), string.Empty);
                                        recipientMode.AppendPath(path, path, OutlookFolderType.Account, OutlookItemType.Address);
                                    }
                                    if (captures == null)
                                    {
                                        // A container with nothing after it is fully checked, or
                                        // only simply checked when it carried the trailing mark.
                                        recipientMode.CheckState = cleaned ? OutlookCheckState.SimpleCheck : OutlookCheckState.CompleteCheck;
                                    }
                                }
                            }
                            // Segments are appended only while no check state has been set on the
                            // item. With no container path they are placed under the default
                            // account.
                            if(captures != null && recipientMode.CheckState == OutlookCheckState.Unchecked)
                            {
                                if (path == null)
                                {
                                    var account = comCleaner.Get<IRJAccount>(manager.DefaultAccount);
                                    if (account != null)
                                    {
                                        recipientMode.AppendPath(account.Name, account.Name, OutlookFolderType.Account, OutlookItemType.Address);
                                    }
                                    else
                                    {
                                        if (ignoreErrors)
                                        {
                                            continue;
                                        }
                                        throw new Exception(Resources.StrFailedGetDefaultAccount);
                                    }
                                }
                                AppendCapturedPath(recipientMode, captures, isRecipient);
                            }
                            // A line whose parse left no check state is skipped, or, without
                            // ignoreErrors, rejected.
                            if (recipientMode.CheckState != OutlookCheckState.Unchecked)
                            {
                                items.Add(comCleaner.Remove(recipientMode));
                            }
                            else
                                if(!ignoreErrors)
                                {
                                    throw new Exception(string.Format(Resources.Fmt1InvalidPath, str));
                                }
                        }
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Parses with CreateItemsFromString and returns only the first item. All items are handed
        /// to the cleaner with Items, and only the first is taken back with Remove.
        /// </summary>
        public static IRJCheckItem CreateItemFromString(string str, bool ignoreErrors)
        {
            if (!string.IsNullOrEmpty(str))
            {
                using (var comCleaner = new ComCleaner())
                {
                    var items =
                        comCleaner.Items(CreateItemsFromString(str, ignoreErrors));
                    return items != null && items.Count > 0
                               ? comCleaner.Remove(items[0])
                               : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Lines are joined with '\n', one of the separators CreateItemsFromString splits on.
        /// </summary>
        public static string CreateStringFromItems(IList<IRJCheckItem> items)
        {
            var strings = CreateStringsFromItems(items);
            return strings != null ? string.Join("\n", strings) : null;
        }

        public static string CreateStringFromItem(IRJCheckItem item)
        {
            return item != null ? CreateStringFromItems(new[] { item }) : null;
        }

        /// <summary>
        /// Writes one line per item: '\' and escaped folder names, then an optional 'name [email]',
        /// a container mark or '*', and a non-empty entry id as hex in braces. An item that yields
        /// no text adds no line, so the result can be shorter than items.
        /// </summary>
        public static string[] CreateStringsFromItems(IList<IRJCheckItem> items)
        {
            if (items == null)
            {
                return null;
            }
            var list = new List<string>();
            var builder = new StringBuilder();
            using (var cc = new ComCleaner())
            {
                foreach (var item in items)
                {
                    // A '*' item is written as is and ends its line, matching the parser's '*'
                    // case.
                    if (item.UserAddress == "*")
                    {
                        list.Add("*");
                        continue;
                    }
                    var fl = cc.Items(item.Path);
                    // The reader puts every selection in the default account, so an account isn't written.
                    var first = fl != null && fl.Count > 0 && fl[0].FolderType == OutlookFolderType.Account ? 1 : 0;
                    // Example: folders Account 'Mail', book 'Contacts' and list 'A{1}' give
                    // '\Contacts\A≡{1≡}', since the account is skipped and braces are escaped.
                    if (fl != null && fl.Count > first)
                    {
                        builder.Append("\\");
                        var fl0 = fl[first];
                        if (!string.IsNullOrEmpty(fl0.Name))
                        {
                            AppendItemPathName(builder, fl0.Name);
                        }
                        for (var j = first + 1; j < fl.Count; j++)
                        {
                            fl0 = fl[j];
                            builder.Append('\\');
                            AppendItemPathName(builder, fl0.Name);
                        }
                    }
                    // User data goes after the folders as its own segment: the name, a space only
                    // when both are present, and the email in square brackets.
                    if (!string.IsNullOrEmpty(item.UserName) || !string.IsNullOrEmpty(item.UserEmail))
                    {
                        if (builder.Length > 0)
                        {
                            builder.Append('\\');
                        }
                        if (!string.IsNullOrEmpty(item.UserName))
                        {
                            builder.Append(item.UserName);
                        }
                        if (!string.IsNullOrEmpty(item.UserEmail))
                        {
                            if (!string.IsNullOrEmpty(item.UserName))
                            {
                                builder.Append(' ');
                            }
                            builder.Append('[').Append(item.UserEmail).Append(']');
                        }
                    }
                    else
                        if (item.FolderType == OutlookFolderType.AddressBook || item.FolderType == OutlookFolderType.Account || item.FolderType == OutlookFolderType.Root)
                        {
                            if (item.CheckState != OutlookCheckState.CompleteCheck)
                            {
                                // The container alone, as the reader reads it.
                                builder.Append('≡');
                                if (item.UserEmail != null)
                                {
                                    builder.Append(item.UserEmail);
                                }
                            }
                            else
                            {
                                builder.Append('*');
                            }
                        }
                    // A non-empty entry id is appended as hex text between single braces.
                    var entryId = item.UserEntryId;
                    if (entryId != null && entryId.Length > 0)
                    {
                        builder.Append('{').Append(OutlookUtils.ConvertBytesToHexString(entryId)).Append('}');
                    }

                    if (builder.Length > 0)
                    {
                        var str = builder.ToString();
                        if (str.Contains("@") && str.IndexOf('/') < 0)
                        {
                            str = RegexReplaceUserMail.Replace(str, "≡").Replace("@", "≡@");
                        }
                        list.Add(str);
                        builder.Clear();
                    }
                }
            }
            return list.ToArray();
        }

        #endregion

        #region --- private methods ---

        #region --- convert path/name from/to string/item ---

        /// <summary>
        /// Reads 'name [address]' or '{{{hex}}}' into the item. The address sets UserEmail and
        /// UserAddress with type SMTP, and the hex becomes UserEntryId. Returns false when the text
        /// does not match.
        /// </summary>
        private static bool ConvertItemPathUserData(string str, IRJCheckItem item, bool useAddress)
        {
            var match = RegexUserData.Match(str);
            if (!match.Success)
            {
                return false;
            }
            var group = match.Groups["n"];
            if (group.Success)
            {
                item.UserName = group.Value;
            }
            group = match.Groups["rc"];
            if (group.Success)
            {
                item.UserEmail = group.Value;
                item.UserAddress = group.Value;
                item.UserAddressType = "SMTP";
            }
            group = match.Groups["e"];
            if (group.Success)
            {
                item.UserEntryId = OutlookUtils.ConvertHexStringToBytes(group.Value);
            }
            // The result is judged on the item's properties after assignment, so values already on
            // the item also count.
            return !string.IsNullOrEmpty(item.UserName) || !string.IsNullOrEmpty(item.UserEmail) || (item.UserEntryId != null && item.UserEntryId.Length > 0);
        }

        /// <summary>
        /// Strips one trailing '≡' and reports whether it did. A string of just '≡' has length 1
        /// and is left as is, so callers can still tell it apart.
        /// </summary>
        private static bool TrimContainerMark(ref string str)
        {
            if (str.Length > 1 && str.EndsWith("≡"))
            {
                str = str.Remove(str.Length - 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the segments as address folders after whatever the item already holds, then sets
        /// its check state.
        /// </summary>
        private static void AppendCapturedPath(IRJCheckItem item, Capture[] captures, bool isRecipient)
        {
            var cleaned = false;
            for (var i = 0; i < captures.Length; i++)
            {
                var value = captures[i].Value;
                if (i == captures.Length - 1)
                {
                    if (!isRecipient)
                    {
                        // A final lone '≡' is not a folder but marks the container before it. It
                        // gives SimpleCheck when it is the only segment and OnlyChildren
                        // otherwise, and nothing is appended for it.
                        if (value == "≡")
                        {
                            item.CheckState = captures.Length==1 ? OutlookCheckState.SimpleCheck : OutlookCheckState.OnlyChildren;
                            return;
                        }
                        // A trailing '≡' on the last segment is stripped and sets cleaned, giving
                        // SimpleCheck at the end.
                        cleaned = TrimContainerMark(ref value);
                    }
                }
                if(i == 0)
                {
                    // The first segment may name a special list: '≡≡≡' for the global address
                    // list, '≡*' for the default address book and '≡≡' for the personal address
                    // book. These keep the marks as their stored name.
                    if (value == "≡≡≡")
                    {
                        item.AppendPath(value, value, OutlookFolderType.GlobalAddressList, OutlookItemType.Address);
                        continue;
                    }
                    if (value == "≡*")
                    {
                        item.AppendPath(value, value, OutlookFolderType.DefaultAddressBook, OutlookItemType.Address);
                        continue;
                    }
                    if (value == "≡≡")
                    {
                        item.AppendPath(value, value, OutlookFolderType.PersonalAddressBook, OutlookItemType.Address);
                        continue;
                    }
                }
                // Every other segment loses all '≡' marks; for example 'Team≡{A≡}' becomes
                // 'Team{A}', which undoes AppendItemPathName.
                value = value.Replace('≡'.ToString(), string.Empty);
                item.AppendPath(value, value, OutlookFolderType.AddressBook, OutlookItemType.Address);
            }
            // Reached only when no lone '≡' ended the list.
            item.CheckState = cleaned ? OutlookCheckState.SimpleCheck : OutlookCheckState.CompleteCheck;
        }

        /// <summary>
        /// Escapes a folder name for writing by putting '≡' before each '{', '}' and '\', so 'A\B'
        /// is written as 'A≡\B'.
        /// </summary>
        private static void AppendItemPathName(StringBuilder builder, string name)
        {
            var chars = name;
            foreach (var ch in chars)
            {
                if (ch == '{' || ch == '}' || ch == '\\')
                {
                    builder.Append('≡');
                }
                builder.Append(ch);
            }
        }

        #endregion

        #endregion
    }
}
