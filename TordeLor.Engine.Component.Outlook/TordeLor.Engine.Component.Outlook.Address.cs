/*
 * Wraps a native Outlook address (email, display name, type and group flag) as a scripting object,
 * using the same get-and-write-back property pattern. A group's Members list is fetched from the
 * logon's AddressLoader and wrapped as a list object. Edits to that list go through UpdateMembers
 * into UpdateGroupMembers, which re-reads the group's members, applies one change and writes the
 * whole collection back. Parsing uses OutlookEmailsConverter to check the text, and the loader
 * then turns each check result into an address.
 */
using System;
using Native = TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    #region Enums

    #endregion

    #region Objects
    /// <summary>
    /// Outlook address object containing address informations
    /// </summary>
    public class OutlookAddressObject : BaseObject
    {
        #region Create

        /// <summary>
        /// Gets native address object
        /// </summary>
        /// <param name="obj">Address object, can be null</param>
        /// <returns>Native address</returns>
        private static object CreateNative(BaseObject obj)
        {
            // A new address comes from OutlookUtils.CreateAddress on the shared logon. A
            // predefined object's native address is cloned instead of shared.
            Native.IOutlookAddress item = null;
            if (obj == null)
            {
                item = OutlookUtils.CreateAddress(OutlookExecutor.Logon);
            }
            else
            {
                item = ((Native.IOutlookAddress)obj.Native).Clone();
            }
            return item;
        }

        #endregion

        #region IsGroup

        /// <summary>
        /// Gets/Sets True if address is group
        /// </summary>
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.ReadOnly)]
        public const string PropertyIsGroup = "IsGroup";

        private static object GetIsGroup(BaseObject objProp)
        {
            return Address(objProp.Parent).IsGroup;
        }

        #endregion

        #region Items

        /// <summary>
        /// Gets SMTP members of group
        /// </summary>
        [PropertyMetadata(typeof(OutlookAddressObject), PropertyFlags.Collection | PropertyFlags.Default)]
        public const string PropertyMembers = "Members";

        /// <summary>
        /// Members are loaded fresh from the address loader on every read, so the list reflects the
        /// group's current membership rather than any cached copy.
        /// </summary>
        private static object GetMembers(BaseObject obj)
        {
            Native.IOutlookAddress nativeAddress = Address(obj.Parent);
            Native.IOutlookAddressCollection items = OutlookExecutor.Logon.AddressLoader.GetAddressMembers(nativeAddress);
            return OutlookUtils.CreateListObject(items);
        }

        private static void SetMembers(BaseObject objParent, BaseObject newValue)
        {
        }

        /// <summary>
        /// objList is the members list, so its Parent holds the owning group address. native is
        /// passed on by value, and the ref argument is never assigned here.
        /// </summary>
        private static void UpdateMembers(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
        {
            UpdateGroupMembers(Address(objList.Parent), action, key, native);
        }

        /// <summary>
        /// Adds, replaces or deletes (all, for a null key) a member of a contact group and writes
        /// the group's members back.
        /// </summary>
        internal static void UpdateGroupMembers(Native.IOutlookAddress group, UpdatePropertyAction action, object key, object native)
        {
            // A null key becomes -1, which Delete treats as "remove all". A non-null key must be a
            // boxed int, or the unboxing cast throws.
            int index = key == null ? -1 : (int)key;
            // Works on a freshly loaded member collection rather than on the wrapper list, so the
            // change is applied to the group's current members.
            Native.IOutlookAddressCollection members = OutlookExecutor.Logon.AddressLoader.GetAddressMembers(group);
            // There is no default case: any other action leaves the members unchanged but still
            // writes them back below.
            switch (action)
            {
                case UpdatePropertyAction.Insert:
                    members.Add((Native.IOutlookAddress)native);
                    break;
                case UpdatePropertyAction.Replace:
                    members[index] = (Native.IOutlookAddress)native;
                    break;
                case UpdatePropertyAction.Delete:
                    // For example, a null key clears every member, and key 2 removes the third
                    // member.
                    if (index < 0)
                        members.Clear();
                    else
                        members.RemoveAt(index);
                    break;
            }
            group.UpdateMembers(members);
        }

        #endregion

        #region Email

        /// <summary>
        /// Gets/Sets SMTP address
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertyEmail = "Email";

        private static object GetEmail(BaseObject objProp)
        {
            return Address(objProp.Parent).Email;
        }

        /// <summary>
        /// Stores newValue.ToString() and assigns the changed address back to the parent's Native.
        /// </summary>
        private static void SetEmail(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAddress address = Address(objParent);
            address.Email = newValue.ToString();
            objParent.Native = address;
        }
        #endregion

        #region DisplayName

        /// <summary>
        /// Gets/Sets display name of owner
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertyDisplayName = "DisplayName";

        private static object GetDisplayName(BaseObject objProp)
        {
            return Address(objProp.Parent).DisplayName;
        }

        private static void SetDisplayName(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAddress address = Address(objParent);
            address.DisplayName = newValue.ToString();
            objParent.Native = address;
        }
        #endregion

        #region Type

        /// <summary>
        /// Gets/Sets Address type, for example SMTP
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertyType = "Type";

        private static object GetType(BaseObject objProp)
        {
            return Address(objProp.Parent).Type;
        }

        private static void SetType(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAddress address = Address(objParent);
            address.Type = newValue.ToString();
            objParent.Native = address;
        }
        #endregion

        #region Usages


        /// <summary>
        /// Gets native address object
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>Native address</returns>
        public static Native.IOutlookAddress Address(BaseObject obj)
        {
            // A direct cast: a Native of another type throws InvalidCastException, and a null
            // Native makes callers fail on member access.
            return (Native.IOutlookAddress)obj.Native;
        }

        /// <summary>
        /// Formats the address as the quoted display name followed by the email in angle brackets,
        /// so display name D and email E give "D"&lt;E&gt;. Either part is left out when empty, and
        /// with both empty the result is an empty string.
        /// </summary>
        public override string ToString()
        {
            Native.IOutlookAddress address = Address(this);
            string res = string.IsNullOrEmpty(address.DisplayName) ? string.Empty : "\"" + address.DisplayName + "\"";
            if (!string.IsNullOrEmpty(address.Email))
            {
                res += "<" + address.Email + ">";
            }
            return res;
        }

        #endregion
        #region BaseObject overrides

        /// <summary>
        /// Compares the ToString forms through StringObject, so two addresses with equal name and
        /// email text compare as equal.
        /// </summary>
        public override bool CompareTo(BaseObject obj, BlockCondition condition)
        {
            StringObject str1 = new StringObject()
            {
                Native = this.ToString()
            };
            StringObject str2 = new StringObject()
            {
                Native = obj.ToString()
            };

            return str1.CompareTo(str2, condition);
        }

        public override BaseObject ConvertTo(Type type, object data)
        {
            if (type == typeof(StringObject))
            {
                return new StringObject()
                {
                    Native = this.ToString()
                };
            }
            else
            {
                return base.ConvertTo(type, data);
            }
        }

        #endregion

        #region Parsing

        /// <summary>
        /// When the converter returns no check result, Native becomes null, which TryParse reports
        /// as failure.
        /// </summary>
        public override void Parse(string internalString)
        {
            Native.IOutlookCheckEmail checker = OutlookEmailsConverter.CreateEmailFromString(OutlookExecutor.Logon, internalString, false);
            if (checker != null)
            {
                Native = OutlookExecutor.Logon.AddressLoader.GetAddressFromCheck(checker);
            }
            else
            {
                Native = null;
            }
        }

        /// <summary>
        /// Success means Parse produced a non-null Native. Any exception clears Native and returns
        /// false.
        /// </summary>
        public override bool TryParse(string anyString)
        {
            try
            {
                this.Parse(anyString);
                return !this.IsNativeNull;
            }
            catch
            {
                this.Native = null;
                return false;
            }
        }

        /// <summary>
        /// Adds native addresses, not wrapper objects, to the list. A null converter result leaves
        /// the list untouched, and checks that the loader cannot turn into an address are skipped,
        /// so the list can gain fewer entries than there were checks.
        /// </summary>
        public override void Parse(System.Collections.IList list, string internalString)
        {
            Native.IOutlookCheckEmail[] checker = OutlookEmailsConverter.CreateEmailsFromString(OutlookExecutor.Logon, internalString, false);
            if (checker != null)
            {
                Native.IOutlookAddressLoader loader = OutlookExecutor.Logon.AddressLoader;
                for (int index = 0; index < checker.Length; index++)
                {
                    Native.IOutlookAddress address = loader.GetAddressFromCheck(checker[index]);
                    if (address != null)
                    {
                        list.Add(address);
                    }
                }
            }
        }

        #endregion
    }
    #endregion
}
