/*
 * Gives groups and rules a shared Guid Id, a Name, and Load and Save by path.
 */
using System;

namespace TordeLor.Engine.Component.Outlook
{
    [System.Runtime.InteropServices.Guid("781B10F2-28A3-4DC1-9A85-90D66F9F6134")]
    public interface IOutlookPersist
    {
        Guid Id { get; set; }
        string Name { get; set; }
        void Load(string path);
        void Save(string path);
    }
}
