/*
 * Static helpers for Outlook forms: turning recipient lists and folder selections into short
 * display text, resolving a checked item to a visible path, and placing and localizing a form.
 * FormatRecipients and FormatCheckDescription pick resource strings by entry count and check
 * state, so large selections collapse into counts. GetCheckPath asks the logon's folder loader for
 * the object behind a check item and returns null on any failure. CenterFormOnScreen and
 * ApplyCulture are called by forms such as ExecutionDialog during construction and load. The class
 * keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Controls.WinForms;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

internal sealed class OutlookDisplayHelper
{
    public static string FormatRecipients(IOutlookLogon logon, IOutlookCheckEmail[] checkEmails)
    {
        // Null input gives null; an empty array skips the loop and gives an empty string.
        if (checkEmails == null)
            return null;

        // More than 10 entries give only the count, for example 12, without looking at any entry,
        // so the all-address-book check below is skipped as well.
        if (checkEmails.Length > 10)
            return String.Format(Resources2.TextResource01, checkEmails.Length);

        var email = new StringBuilder();

        foreach (var checkEmail in checkEmails)
        {
            // Returns the fixed text at once, discarding whatever text was already built.
            if (checkEmail.Address == OutlookConstants.AllAddressBookAddress)
                return Resources2.TextResource42;

            // The logon is used only here, for a personal distribution list that is the only
            // entry; if its group path is empty, the entry is formatted like any other.
            if (checkEmails.Length == 1 && checkEmail.Type == OutlookPersonalDistlist.AddressType)
            {
                string personalGroupPath = logon.AddressLoader.GetPersonalGroupPath(checkEmail.EntryId);
                if (!String.IsNullOrEmpty(personalGroupPath))
                    return personalGroupPath;
            }

            // The separator goes before every entry after the first, even one that then adds no
            // text.
            if (email.Length > 0)
                email.Append(OutlookConstants.EmailsSeparator);

            // Non-SMTP entries show their name only. SMTP entries show 'Name' (Address) when both
            // are set and differ and there are fewer than 4 entries, and otherwise the bare
            // address.
            if (checkEmail.Type != OutlookSmtpAddress.AddressType)
            {
                if (!String.IsNullOrEmpty(checkEmail.Name))
                    email.Append(checkEmail.Name);
            }
            else if (checkEmail.Name != checkEmail.Address && checkEmails.Length < 4 && !String.IsNullOrEmpty(checkEmail.Name) && !String.IsNullOrEmpty(checkEmail.Address))
            {
                email.Append("'");
                email.Append(checkEmail.Name);
                email.Append("' (");
                email.Append(checkEmail.Address);
                email.Append(")");
            }
            else if (!String.IsNullOrEmpty(checkEmail.Address))
            {
                email.Append(checkEmail.Address);
            }
        }

        return email.ToString();
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    public static string FormatCheckDescription(string check, IOutlookCheckItem[] checkItems, DescriptionMode mode)
    {
        var folders = new List<ulong>();
        var pathHashes = new List<ulong>();
        string result = String.Empty;

        if (check != null)
        {
            result += String.Format(Resources2.TextResource08, check);

            if ((mode & DescriptionMode.Single) == 0)
                result += Environment.NewLine;
        }

        if (checkItems != null)
        {
            IOutlookCheckItem corrupted = null;
            IOutlookCheckItem pathItem = null;
            bool rootSelected = false;

            foreach (var checkItem in checkItems)
            {
                // A completely checked root sets rootSelected and an unchecked root clears it, so
                // the last root item wins; other root states change nothing.
                if (checkItem.FolderType == OutlookFolderType.Root)
                {
                    if (checkItem.CheckState == OutlookCheckState.CompleteCheck)
                    {
                        result += (mode & DescriptionMode.Storages) == 0 ? Resources2.TextResource22 : Resources2.TextResource23;
                        rootSelected = true;
                    }
                    else if (checkItem.CheckState == OutlookCheckState.Unchecked)
                    {
                        result += (mode & DescriptionMode.Storages) == 0 ? Resources2.TextResource60 : Resources2.TextResource64;
                        rootSelected = false;
                    }
                }
                else
                {
                    ulong pathHash = 0;

                    // An item with an empty FullPath adds no hash to folders.
                    if (checkItem.FullPath.Count > 0)
                    {
                        pathHash = checkItem.FullPath[0].PathHash;

                        if (!folders.Contains(pathHash))
                            folders.Add(pathHash);
                    }

                    if (checkItem.FolderType == OutlookFolderType.Storages)
                    {
                        // Any storage item that is checked in some way is kept in corrupted, the
                        // last one winning; storage items are never counted in pathHashes.
                        if (checkItem.CheckState != OutlookCheckState.Unchecked)
                            corrupted = checkItem;
                    }
                    else if (checkItem.CheckState == OutlookCheckState.CompleteCheck ||
                             checkItem.CheckState == OutlookCheckState.SimpleCheck)
                    {
                        pathItem = checkItem;

                        if (!pathHashes.Contains(checkItem.PathHash))
                            pathHashes.Add(checkItem.PathHash);
                    }
                }
            }

            // With the root selected, the result keeps only the check prefix and the root text.
            if (!rootSelected)
            {
                // One store and one folder replace the whole result, check prefix included, with
                // that folder's path, worded by whether the last checked folder is completely or
                // simply checked.
                if (folders.Count == 1 && pathHashes.Count == 1)
                {
                    string visiblePath = OutlookUtils.VisiblePath(pathItem.FullPath);

                    if (pathItem.CheckState == OutlookCheckState.CompleteCheck)
                        result = String.Format(Resources2.TextResource10, visiblePath);
                    else
                        result = String.Format(Resources2.TextResource09, visiblePath);
                }
                else
                {
                    // Otherwise counts are shown: folders in 3 stores and 5 distinct folders give
                    // TextResource13 with 3 and TextResource05 with 5.
                    if (folders.Count > 0)
                    {
                        if ((mode & DescriptionMode.Single) != 0 && !String.IsNullOrEmpty(result))
                            result += OutlookConstants.EmailsSeparator;

                        if (folders.Count == 1 && pathHashes.Count < 2 && corrupted != null && corrupted.Name != null)
                            result += String.Format(Resources2.TextResource12, corrupted.Name);
                        else
                            result += String.Format(Resources2.TextResource13, folders.Count);

                        if ((mode & DescriptionMode.Single) == 0)
                            result += Environment.NewLine;
                    }

                    if (pathHashes.Count > 0)
                    {
                        if ((mode & DescriptionMode.Single) != 0 && !String.IsNullOrEmpty(result))
                            result += OutlookConstants.EmailsSeparator;

                        if (pathHashes.Count == 1 && folders.Count < 2 && pathItem != null && pathItem.Name != null)
                            result += String.Format(Resources2.TextResource04, pathItem.Name);
                        else
                            result += String.Format(Resources2.TextResource05, pathHashes.Count);

                        if ((mode & DescriptionMode.Single) == 0)
                            result += Environment.NewLine;
                    }

                    // With nothing counted the result becomes null, dropping the check prefix, and
                    // the fallback below decides what is returned.
                    if (folders.Count == 0 && pathHashes.Count == 0)
                        result = null;

                    if ((mode & DescriptionMode.Single) != 0 && !String.IsNullOrEmpty(result))
                        result += OutlookConstants.EmailsSeparator + Resources2.TextResource30;
                }
            }
        }

        // An empty result gives null in Empty mode; otherwise it gives the same text as a
        // completely checked root outside Storages mode.
        if (String.IsNullOrEmpty(result))
            result = (mode & DescriptionMode.Empty) != 0 ? null : Resources2.TextResource22;

        return result;
    }

    public static string GetCheckPath(IOutlookCheckItem checkItem, IOutlookLogon logon)
    {
        string result = null;

        // Any exception from the loaders is swallowed; null is returned for a null item, a failed
        // lookup, or a distribution list with no parent folder.
        try
        {
            if (checkItem != null)
            {
                if (checkItem.FolderType == OutlookFolderType.Distlist)
                {
                    IOutlookAddress address = logon.FolderLoader.GetAddressFromCheck(checkItem);

                    if (address != null)
                    {
                        if (address.ParentFolder != null)
                        {
                            string value = OutlookUtils.VisiblePath(address.ParentFolder.FullPath);

                            // A distribution list is shown as its parent folder's visible path,
                            // the separator padded with spaces, and its display name.
                            result = value + " " + OutlookConstants.FolderSeparator + " " + address.DisplayName;
                        }
                    }
                }
                else
                {
                    IOutlookStorageObject storageObject = null;

                    if (checkItem.FolderType == OutlookFolderType.Storages)
                    {
                        storageObject = logon.FolderLoader.GetStorageFromCheck(checkItem);
                    }
                    else
                    {
                        storageObject = logon.FolderLoader.GetFolderFromCheck(checkItem);
                    }

                    if (storageObject != null)
                        result = OutlookUtils.VisiblePath(storageObject.FullPath);
                }
            }
        }
        catch (Exception)
        {
        }

        return result;
    }

    public static Rectangle CenterFormOnScreen(Form control, IntPtr parentHwnd)
    {
        // A 1920x1040 working area and a 400x300 form give location (760, 370); the area is
        // returned so the caller can place the form further.
        Rectangle screenRect = Screen.FromHandle(parentHwnd).WorkingArea;

        control.Location = new Point(
            screenRect.Left + screenRect.Width / 2 - control.Width / 2,
            screenRect.Top + screenRect.Height / 2 - control.Height / 2);

        return screenRect;
    }

    public static void ApplyCulture(Form form, CultureInfo culture)
    {
        // With no culture passed, the component's UI culture is used; if that is null too, the
        // current thread's culture stays as it is. The font is set in either case.
        if (culture == null)
            culture = OutlookSetupComponent.GetUiCulture();

        if (culture != null)
            Thread.CurrentThread.CurrentUICulture = culture;

        if (form != null)
            form.Font = SystemFonts.MessageBoxFont;
    }
}
