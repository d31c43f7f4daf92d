/*
 * A restriction node that holds a fuzzy level, a 32-bit tag and a property, each settable on its
 * own.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("1EB14414-72BB-4A2E-B75F-3AF067316AB3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJContentRestriction : IRJRestriction
    {
        OutlookRestrictionFuzzy Fuzzy { get; set; }
        uint Tag { get; set; }

        IRJProperty Property { get; set; }

        /// <summary>
        /// Initialize sets all three values in one call.
        /// </summary>
        void Initialize(OutlookRestrictionFuzzy restrictionFuzzy, uint restrictionTag,
            IRJProperty restrictionProperty);
    }
}
