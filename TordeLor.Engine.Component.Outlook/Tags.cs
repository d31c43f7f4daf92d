/*
 * Defines MAPI property tags, each a 32-bit value with the property ID in the high 16 bits and the
 * property type in the low 16 bits. Types used here are 0x1F for Unicode strings, 0x03 for 32-bit
 * integers, 0x40 for system times, 0x102 for binary data and 0x0B for booleans.
 */
namespace TordeLor.Engine.Component.Outlook
{
    public static class Tags
    {
		/// <summary>
		/// Shift binds tighter than OR, so the ID is shifted first: 0x0037 &lt;&lt; 16 is
		/// 0x00370000, and ORing 0x1F gives 0x0037001F.
		/// </summary>
		public const uint PR_SUBJECT	= (0x1F | unchecked((uint)0x0037) << 16);
        public const uint PR_DISPLAY_NAME = (0x1F | unchecked((uint)0x3001) << 16);
		public const uint PR_CONVERSATION_TOPIC	= (0x1F | unchecked((uint)0x0070) << 16);
        public const uint PR_DISPLAY_TYPE = (0x03 | unchecked((uint)0x3900) << 16);
		public const uint PR_MESSAGE_SIZE = (0x3 | unchecked((uint)0x0e08) << 16);
        /// <summary>
        /// Time tags carry type 0x40, so PR_MESSAGE_DELIVERY_TIME is 0x0E060040.
        /// </summary>
        public const uint PR_MESSAGE_DELIVERY_TIME = (0x40 | unchecked((uint)0x0e06) << 16);
        public const uint PR_MESSAGE_CLASS	= (0x1F | unchecked((uint)0x001A) << 16);
        public const uint PR_CLIENT_SUBMIT_TIME	= (0x40 | unchecked((uint)0x0039) << 16);
        public const uint PR_CREATION_TIME	     = (0x40 | unchecked((uint)0x3007) << 16);
        public const uint PR_LAST_MODIFICATION_TIME = (0x40 | unchecked((uint)0x3008) << 16);
        public const uint PR_DEFERRED_DELIVERY_TIME = (0x40 | unchecked((uint)0x000F) << 16);
        public const uint PR_DEFERRED_SEND_TIME = (0x40 | unchecked((uint)0x3FEF) << 16);
        public const uint PR_BODY	= (0x1F | unchecked((uint)0x1000) << 16);
        /// <summary>
        /// HTML and compressed RTF bodies are binary, type 0x102, giving 0x10130102 here, while
        /// PR_BODY is a Unicode string.
        /// </summary>
        public const uint PR_HTML	= (0x102 | unchecked((uint)0x1013) << 16);
        public const uint PR_RTF_COMPRESSED	= (0x102 | unchecked((uint)0x1009) << 16);
		public const uint PR_RECEIVED_BY_NAME = (0x1F | unchecked((uint)0x0040) << 16);
        public const uint PR_HASATTACH = (0x0B | unchecked((uint)0x0E1B) << 16);
        public const uint PR_EXPIRY_TIME = (0x40 | unchecked((uint)0x0015) << 16);

        /// <summary>
        /// Names and addresses for recipients and contacts follow; PR_NICK_NAME, for example, is
        /// 0x6001001F.
        /// </summary>
        public const uint PR_NICK_NAME = (0x1F | unchecked((uint)0x6001) << 16);
        public const uint PR_EMAIL_ADDRESS	= (0x1F | unchecked((uint)0x3003) << 16);
        public const uint PR_SMTP_ADDRESS = (0x1F | unchecked((uint)0x39FE) << 16);
        public const uint PR_ADDRTYPE = (0x1F | unchecked((uint)0x3002) << 16);
		public const uint PR_ENTRYID = (0x102 | unchecked((uint)0x0FFF) << 16);
        public const uint PR_DROPDOWN_DISPLAY_NAME = (0x1F | unchecked((uint)0x6003) << 16);
        /// <summary>
        /// A 32-bit integer tag: 0x6004 &lt;&lt; 16 | 0x03 gives 0x60040003.
        /// </summary>
        public const uint PR_NICK_NAME_WEIGHT = (0x03 | unchecked((uint)0x6004) << 16);
        public const uint PR_IMPORTANCE = (0x03 | unchecked((uint)0x0017) << 16);
		public const uint PR_SENSITIVITY = (0x03 | unchecked((uint)0x0036) << 16);
        public const uint PR_GIVEN_NAME = (0x1f | unchecked((uint)0x3A06) << 16);
		public const uint PR_SURNAME = (0x1f | unchecked((uint)0x3a11) << 16);
        public const uint PR_MIDDLE_NAME = (0x1f | unchecked((uint)0x3a44) << 16);
		public const uint PR_COMPANY_NAME = (0x1f | unchecked((uint)0x3a16) << 16);
        public const uint PR_DISPLAY_NAME_PREFIX = (0x1f | unchecked((uint)0x3a45) << 16);
		public const uint PR_GENERATION = (0x1f | unchecked((uint)0x3a05) << 16);
    }
}
