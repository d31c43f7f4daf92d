/*
 * Gives names to native object-type codes, tagged with a fixed COM GUID.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [GuidAttribute("50AF58A9-D7C9-476B-935D-1042F0351B22")]
    public enum OutlookNativeObjectType
    {
        Addrbook = 2,
        Abcont = 4,
        Mailuser = 6,
        Distlist = 8,
        Profsect = 9,
        Status = 10,
        Session = 11,
        Forminfo = 12,
        /// <summary>
        /// The odd codes are declared after the even ones, but each keeps its explicit number.
        /// </summary>
        Folder = 3,
        Message = 5,
        Attach = 7,
        Store = 1,
    }
}
