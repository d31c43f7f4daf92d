/*
 * Exposes a read-only view of an address-book entry stored in a property container. Each string or
 * binary property reads one tag from the container. The container is created empty on first
 * access, so every getter works even before any properties are loaded.
 */
namespace TordeLor.Component.Outlook.Native
{
    public class OutlookAddressEntry : IOutlookAddressEntry
    {
        /// <summary>
        /// This stays null until first used. Every getter, including Properties, creates it at that
        /// point, so the values read all come from one shared container.
        /// </summary>
        protected OutlookPropertyContainer _Properties;

        public OutlookAddressEntry()
        {
        }

        /// <summary>
        /// These are public static and not readonly, so assigning one changes which tag every
        /// instance reads afterwards.
        /// </summary>
        public static uint EntryIdTag = 268370178u;
        public static uint DisplayNameTag = 805371935u;
        public static uint UserDNTag = 2151415838u;
        public static uint AddressTypeTag = 805437470u;
        public static uint EmailAddressTag = 805503006u;
        public static uint SMTPAddressTag = 972947486u;
        public static uint AccountTag = 973078558u;

        public virtual byte[] EntryId
        {
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                // This returns whatever the container holds for the entry id tag. On a freshly
                // created, empty container, that is the container's default for a missing
                // property.
                return _Properties.GetBinary(EntryIdTag);
            }
        }

        public virtual string DisplayName
        {
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                return _Properties.GetString(DisplayNameTag);
            }
        }

        public virtual string UserDN
        {
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                return _Properties.GetString(UserDNTag);
            }
        }

        public virtual string AddressType
        {
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                return _Properties.GetString(AddressTypeTag);
            }
        }

        public virtual string EmailAddress
        {
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                return _Properties.GetString(EmailAddressTag);
            }
        }

        public virtual string SMTPAddress
        {
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                return _Properties.GetString(SMTPAddressTag);
            }
        }

        public virtual string Account
        {
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                return _Properties.GetString(AccountTag);
            }
        }

        public OutlookPropertyContainer Properties
        {
            // Callers fill the entry through this container. The getters only read from it.
            get
            {
                if (_Properties == null)
                    _Properties = new OutlookPropertyContainer();

                return _Properties;
            }
        }
    }
}
