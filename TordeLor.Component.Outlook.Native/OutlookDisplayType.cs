/*
 * Gives names to display-type codes, tagged with a fixed COM GUID. The small codes run from 0 to
 * 6.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [GuidAttribute("0B491905-6137-4C3D-AE8E-0025EB47412F")]
    public enum OutlookDisplayType
    {
        Mailuser = 0,
        Distlist = 1,
        Forum = 2,
        Agent = 3,
        Organization = 4,
        PrivateDistlist = 5,
        RemoteMailuser = 6,
        /// <summary>
        /// From here on, each value is a multiple of 65536, so it lies above the small codes.
        /// </summary>
        Modifiable = 65536,
        Global = 131072,
        Local = 196608,
        Wan = 262144,
        NotSpecific = 327680,
        Folder = 16777216,
        FolderLink = 33554432,
        FolderSpecial = 67108864,

    }
}
