/*
 * Wraps a native Outlook account as a scripting object. Each property is a constant name carrying
 * PropertyMetadata, with private static Get/Set methods that read the account from the parent
 * object's Native value or change it. Setters fetch the account through Account, change it in
 * place and assign it back to objParent.Native. Two static properties build synthetic accounts
 * marked UseDefault or UseMessage. Folder and Storage resolve entry ids through the shared
 * OutlookExecutor.Logon folder loader. Parsing goes through OutlookAccountsConverter, which maps
 * two reserved tokens to the synthetic accounts and otherwise looks up a profile account by name.
 */
using System;
using Native = TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    #region Enums

    #endregion

    #region Objects

    /// <summary>
    /// Outlook account object containing account information
    /// </summary>
	public class OutlookAccountObject : BaseObject
	{
		#region Creation

        /// <summary>
        /// Creates native object representing object
        /// </summary>
        /// <param name="obj">Predefined object. Can be null</param>
        /// <returns>Native object</returns>
		private static object CreateNative(BaseObject obj)
		{
            // With no predefined object, a fresh account comes from OutlookUtils.CreateAccount on
            // the shared logon. Otherwise the source's native account is cloned rather than
            // reused, and a null source Native fails on the Clone call.
            Native.IOutlookAccountInfo account = null;
            if (obj == null)
            {
                account = OutlookUtils.CreateAccount(OutlookExecutor.Logon);
            }
            else
            {
                account = ((Native.IOutlookAccountInfo)obj.Native).Clone();
            }
            return account;
		}

		#endregion

        #region Default

        /// <summary>
        /// Gets default account
        /// </summary>
        [PropertyMetadata(typeof(OutlookAccountObject), PropertyFlags.ReadOnly | PropertyFlags.Static)]
        public const string PropertyDefault = "Default";

        /// <summary>
        /// Builds a blank account whose only setting is Type UseDefault. GetFolder turns this type
        /// into the current storage's Outbox, and the "{Default}" token of OutlookAccountsConverter
        /// produces the same type.
        /// </summary>
        private static object GetDefault(BaseObject objStaticProp)
        {
            Native.OutlookAccountInfo obj = new Native.OutlookAccountInfo(null);
            obj.Type = Native::OutlookAccountType.UseDefault;
            return obj;
        }

        #endregion

        #region Message

        /// <summary>
        /// Gets message account
        /// </summary>
        [PropertyMetadata(typeof(OutlookAccountObject), PropertyFlags.ReadOnly | PropertyFlags.Static)]
        public const string PropertyMessage = "Message";

        /// <summary>
        /// Builds a blank account of type UseMessage with a fixed sender address, then calls
        /// SaveChanges(true) on the address after the email is set.
        /// </summary>
        private static object GetMessage(BaseObject objStaticProp)
        {
            Native.OutlookAccountInfo obj = new Native.OutlookAccountInfo(null);
            obj.Type = Native::OutlookAccountType.UseMessage;
            obj.Address.Email = "no-reply@mailer.example";
            obj.Address.SaveChanges(true);
            return obj;
        }

        #endregion

        #region Name

        /// <summary>
        /// Gets/Sets name of this account
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertyName = "Name";

        /// <summary>
        /// Getters receive the property object, so the account is read from its Parent and not from
        /// objProp itself.
        /// </summary>
        private static object GetName(BaseObject objProp)
        {
            return Account(objProp.Parent).Name;
        }

        /// <summary>
        /// The value is converted with newValue.ToString(), and the changed account is assigned
        /// back to the parent's Native.
        /// </summary>
        private static void SetName(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAccountInfo account = Account(objParent);
            account.Name = newValue.ToString();
            objParent.Native = account;
        }

        #endregion

        #region SendStamp

        /// <summary>
        /// Gets/Sets send stamp of this account
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertySendStamp = "SendStamp";

        private static object GetSendStamp(BaseObject objProp)
        {
            return Account(objProp.Parent).SendStamp;
        }

        private static void SetSendStamp(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAccountInfo account = Account(objParent);
            account.SendStamp = newValue.ToString();
            objParent.Native = account;
        }
        #endregion

        #region IsExchange

        /// <summary>
        /// Gets/Sets whether this account is an Exchange account
        /// </summary>
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.Default)]
        public const string PropertyIsExchange = "IsExchange";

        private static object GetIsExchange(BaseObject objProp)
        {
            return Account(objProp.Parent).IsExchange;
        }

        private static void SetIsExchange(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAccountInfo account = Account(objParent);
            // Unboxes newValue.Native directly, so a native value that is not a boxed bool throws
            // InvalidCastException.
            account.IsExchange = (bool)newValue.Native;
            objParent.Native = account;
        }
        #endregion

        #region Address

        /// <summary>
        /// Gets/Sets address of this account
        /// </summary>
        [PropertyMetadata(typeof(OutlookAddressObject), PropertyFlags.ReadOnly)]
        public const string PropertyAddress = "Address";

        private static object GetAddress(BaseObject objProp)
        {
            return Account(objProp.Parent).Address;
        }
        #endregion

        #region Order

        /// <summary>
        /// Gets/Sets order of this account
        /// </summary>
        [PropertyMetadata(typeof(NumericObject), PropertyFlags.Default)]
        public const string PropertyOrder = "Order";

        private static object GetOrder(BaseObject objProp)
        {
            // The native unsigned order is widened to decimal because the property is declared as
            // a NumericObject.
            return ((decimal)(Account(objProp.Parent).Order));
        }

        private static void SetOrder(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookAccountInfo account = Account(objParent);
            // Unboxes the decimal, then truncates it to int, so 3.7 becomes 3. A value outside the
            // int range throws OverflowException before the uint conversion.
            account.Order = (uint)(int)(decimal)newValue.Native;
            objParent.Native = account;
        }
        #endregion

        #region Folder

        /// <summary>
        /// Gets/Sets default folder of account
        /// </summary>
        [PropertyMetadata(typeof(OutlookFolderObject), PropertyFlags.ReadOnly)]
        public const string PropertyFolder = "Folder";

        /// <summary>
        /// Resolves the account's folder. An account of type UseDefault maps to the Outbox special
        /// folder of the loader's current storage. Any other type builds folder info from
        /// FolderEntryId only when that id is set.
        /// </summary>
        private static object GetFolder(BaseObject obj)
        {
            Native.IOutlookAccountInfo account = Account(obj.Parent);
            Native.IOutlookFolderInfo nativeFolder = null;
            Native.IOutlookFolderLoader folderLoader = OutlookExecutor.Logon.FolderLoader;
            if (account.Type == Native::OutlookAccountType.UseDefault)
            {
                Native.IOutlookStorageInfo stInfo = folderLoader.CurrentStorage;
                nativeFolder = folderLoader.GetSpecialFolder(stInfo, Native::OutlookFolderType.Outbox);
            }
            else
            {
                if (account.FolderEntryId != null)
                {
                    nativeFolder = OutlookExecutor.Logon.FolderLoader.CreateFolderInfo(account.FolderEntryId);
                }
            }
            // Covers both a missing entry id and a loader that returns null, so callers get an
            // ErrorObject.Exception instead of a null folder.
            if (nativeFolder == null)
            {
                throw new ErrorObject.Exception(new System.Exception("Outlook native folder does not support 'Folder' property. Current account may have no folder set"));
            }
            return nativeFolder;
        }

        #endregion

        #region Storage

        /// <summary>
        /// Gets/Sets storge of account
        /// </summary>
        [PropertyMetadata(typeof(OutlookStorageObject), PropertyFlags.ReadOnly)]
        public const string PropertyStorage = "Storage";

        /// <summary>
        /// Unlike GetFolder, this has no UseDefault case. A default account without a
        /// StorageEntryId therefore throws here as well.
        /// </summary>
        private static object GetStorage(BaseObject obj)
        {
            Native.IOutlookAccountInfo account = Account(obj.Parent);
            Native.IOutlookStorageInfo nativeStorage = null;
            if (account.StorageEntryId != null)
            {
                nativeStorage = OutlookExecutor.Logon.FolderLoader.CreateStorageInfo(account.StorageEntryId);
            }
            if (nativeStorage == null)
            {
                throw new ErrorObject.Exception(new System.Exception("Outlook native folder does not support 'Storage' property. Current account may have no storage set"));
            }
            return nativeStorage;
        }

        #endregion


        #region Usages

        /// <summary>
        /// Gets native account object
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>Native account object</returns>
        public static Native.IOutlookAccountInfo Account(BaseObject obj)
		{
			// A direct cast: a Native of another type throws InvalidCastException, and a null
			// Native is returned as null, so callers then fail on member access.
			return (Native.IOutlookAccountInfo)obj.Native;
		}

		/// <summary>
		/// Delegates to the native account's ToString. CompareTo and ConvertTo both rely on this
		/// text.
		/// </summary>
		public override string ToString()
		{
			Native.IOutlookAccountInfo acc = Account(this);
			return acc.ToString();
		}

		#endregion
		#region BaseObject overrides

		/// <summary>
		/// Compares by text: both sides are wrapped as StringObject, and the StringObject
		/// comparison applies the condition. obj can be any BaseObject, since only its ToString is
		/// used.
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

		/// <summary>
		/// Only conversion to StringObject is handled here. Every other target type goes to the
		/// base implementation.
		/// </summary>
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
        /// Passes ignoreErrors as false, but the converter never reads that argument.
        /// </summary>
        public override void Parse(string internalString)
		{
			Native = OutlookAccountsConverter.CreateAccountFromString(OutlookExecutor.Logon, internalString, false);
		}

		/// <summary>
		/// Success requires Parse to leave a non-null Native. Any exception clears Native and
		/// reports false.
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

        #endregion
	}

    /// <summary>
    /// Converts user text into native accounts. Two reserved tokens select the synthetic default
    /// and message accounts.
    /// </summary>
    public static class OutlookAccountsConverter
    {
        public const string DefaultAccount = "{Default}";
        public const string MessageAccount = "{Message}";

        /// <summary>
        /// Creates native account object from string
        /// </summary>
        /// <param name="logon">Outlook logon</param>
        /// <param name="str">String</param>
        /// <param name="ignoreErrors">Not used</param>
        /// <returns>Native account object</returns>
        public static Native.IOutlookAccountInfo CreateAccountFromString(Native.IOutlookLogon logon, string str, bool ignoreErrors)
        {
            // Starts from a blank account, which each branch may replace with a clone of a profile
            // account.
            Native.OutlookAccountInfo account = new Native.OutlookAccountInfo(null);
            if (str == OutlookAccountsConverter.DefaultAccount)
            {
                // Takes a clone of the first profile account only, because the loop breaks at
                // once, and then marks it UseDefault. With an empty profile the blank account is
                // marked instead. A Clone result that is not an OutlookAccountInfo throws
                // InvalidCastException.
                var accounts = logon.FolderLoader.CurrentProfile.Accounts;
                foreach (Native.IOutlookAccountInfo a in accounts)
                {
                    account = (Native.OutlookAccountInfo)a.Clone();
                    break;
                }
                account.Type = Native.OutlookAccountType.UseDefault;
            }
            else if(str == OutlookAccountsConverter.MessageAccount)
            {
                // Sets the same fixed address as GetMessage but does not call SaveChanges on it.
                account.Address.Email = "no-reply@mailer.example";
                account.Type = Native.OutlookAccountType.UseMessage;
            }
            else
            {
                // The name is set first, so when no profile account matches, the result is a blank
                // account carrying the given text. Matching ignores case, so "work" matches
                // "Work", and the first match wins.
                account.Name = str;
                var accounts = logon.FolderLoader.CurrentProfile.Accounts;
                foreach (Native.IOutlookAccountInfo a in accounts)
                {
                    if (string.Compare(a.Name, str, true) == 0)
                    {
                        account = (Native.OutlookAccountInfo)a.Clone();
                        break;
                    }
                }
            }
            return account;
        }

    }
    #endregion
}
