/*
 * The assembly's identity: the profile and service mutexes are named after its GUID.
 */
using System.Runtime.InteropServices;

[assembly: Guid("3D6F0C8A-5B47-4E2A-9C1E-7A2B8D4F6E10")]
