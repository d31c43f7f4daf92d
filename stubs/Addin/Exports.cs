/*
 * Stand-in for Outlook's native add-in (the host), TordeLor.Component.Outlook.Addin.dll. Its
 * export #8 hands the root session manager (IRJSessionManager) that TordeLor.Engine.Component.Outlook's StaticLoaders reaches;
 * off Windows StaticLoaders loads this assembly and calls the export by name, and the address is
 * a GCHandle of the manager (each call a new one, which the caller frees). The IRJ* objects the
 * manager serves work on the MAPI stand-in's in-memory store (stubs/Mapi) through the session a
 * logon hands over: address books and their entries, folders' permissions, autocomplete lists
 * and their data, check items of selections. Only the members the project calls do work; the
 * others throw NotSupportedException.
 */
using System;
using System.Runtime.InteropServices;
using TordeLor.Component.Outlook.Native;

public static class Exports
{
    static readonly object sync = new object();
    static Addin.SessionManager root;

    public static uint RJ_GetThreadManagerAddress(out IntPtr manager)
    {
        lock (sync)
        {
            if (root == null)
            {
                root = new Addin.SessionManager(RJFlags.AddinMode);
            }
            manager = GCHandle.ToIntPtr(GCHandle.Alloc(root));
        }
        return 0;
    }
}

namespace Addin
{
    /// <summary>The IRJPersistObject part every served object has: a dirty mark, nothing to load or save.</summary>
    public abstract class PersistObject : IRJPersistObject
    {
        bool dirty;

        public virtual void Free() { }
        public virtual void Close() { }
        public virtual void Update() { dirty = false; }
        public virtual void Load() { }
        public virtual void Reload() { Load(); }
        public void SetDirty() { dirty = true; }
        public void ResetDirty() { dirty = false; }
        public bool IsDirty { get { return dirty; } }

        internal static NotSupportedException NotServed()
        {
            return new NotSupportedException("The native add-in's stand-in doesn't serve this member.");
        }
    }
}
