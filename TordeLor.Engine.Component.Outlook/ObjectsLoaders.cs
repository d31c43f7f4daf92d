/*
 * Wraps two native enumerations as enum objects, converts addresses and storages between the
 * add-in's IRJ objects and the session's IOutlook objects, picks storages from checked folder
 * items, and keeps one native session manager per thread. StaticLoaders is the centre: RootManager
 * gets an address from the add-in's export once. Manager then creates a child manager from the
 * root for each thread, stores it in a map keyed by managed thread id, and connects it to the
 * current logon's session on each read. ToAddressInfo, OutlookStoragesLoader and the Create*
 * factories go through Manager, so they act on the calling thread's manager. SetThreadProperty
 * with null and DestroyThreadProperties tear managers down: UninitializeMAPI, Free, then COM
 * release; other IDisposable values are disposed.
 */
namespace TordeLor.Engine.Component.Outlook
{
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook.Properties;

/// <summary>Обертка для перечисления ролей доступа</summary>
public class OutlookPermissionsRoleObject
    : EnumObject<OutlookPermissionsRoleObject>
{
    /// <summary>
    /// Runs once, before the wrapper is first used, so the EnumObject base is initialized from the
    /// native OutlookPermissionsRole enumeration.
    /// </summary>
    static OutlookPermissionsRoleObject()
    {
        Initialize<TordeLor.Component.Outlook.Native.OutlookPermissionsRole>();
    }

    private static object CreateNative(BaseObject obj)
    {
        return CreateNative(obj, 0);
    }
}

/// <summary>Обертка для перечисления конфиденциальности</summary>
public class OutlookSensitivityObject
    : EnumObject<OutlookSensitivityObject>
{
    /// <summary>
    /// Same pattern as the role wrapper, initialized from the native OutlookSensitivity
    /// enumeration.
    /// </summary>
    static OutlookSensitivityObject()
    {
        Initialize<TordeLor.Component.Outlook.Native.OutlookSensitivity>();
    }

    private static object CreateNative(BaseObject obj)
    {
        return CreateNative(obj, 0);
    }
}

/// <summary>
/// Turns the native add-in's objects (IRJ*) into the session's (IOutlook*), which the schema's
/// Outlook objects work on, and back.
/// </summary>
internal static class NativeObjectsConverter
{
    /// <summary>The add-in's addresses as a list of the session's, for an Outlook object's property.</summary>
    public static IList Wrap(this IList<IRJAddressInfo> items, ComCleaner cleaner)
    {
        // The list comes from ListObject.CreateNative with no source object. Each item goes
        // through ToAddress, so a null entry becomes a null element and the count matches the
        // input.
        IList list = (IList)ListObject.CreateNative(null);
        foreach(var item in items)
            list.Add(ToAddress(item));
        return list;
    }

    /// <summary>
    /// Returns null for null input. Otherwise it returns a new session address made on the
    /// executor's current logon. Only four fields are carried over: display name, address type
    /// (into Type), original address and email; EntryId, DisplayType and the other IRJAddressInfo
    /// data are not copied.
    /// </summary>
    public static IOutlookAddress ToAddress(IRJAddressInfo info)
    {
        if(info == null)
            return null;
        IOutlookAddress address = OutlookUtils.CreateAddress(OutlookExecutor.Logon);
        address.DisplayName = info.DisplayName;
        address.Type = info.AddressType;
        address.OriginalAddress = info.OriginalAddress;
        address.Email = info.Email;
        return address;
    }

    /// <summary>
    /// Reverse of ToAddress: the same four fields are copied into a new add-in address. address
    /// must be non-null, since its properties are read without a check.
    /// </summary>
    public static IRJAddressInfo ToAddressInfo(IOutlookAddress address)
    {
        // CreateAddress goes through StaticLoaders.Manager, which creates and connects this
        // thread's manager if it has none yet.
        IRJAddressInfo info = StaticLoaders.CreateAddress();
        info.DisplayName = address.DisplayName;
        info.AddressType = address.Type;
        info.OriginalAddress = address.OriginalAddress;
        info.Email = address.Email;
        return info;
    }

    /// <summary>
    /// The storage is rebuilt on the session side from its entry id alone, through the logon's
    /// folder loader; null in gives null out.
    /// </summary>
    public static IOutlookStorageInfo ToStorage(IRJStorageInfo info)
    {
        return info == null ? null : OutlookExecutor.Logon.FolderLoader.CreateStorageInfo(info.EntryId);
    }
}

/// <summary>Инструментарий для обработки выбранных папок</summary>
internal sealed class OutlookStoragesLoader
{
    /// <summary>
    /// Items whose check state and folder type decide which storages GetStoragesList returns; may
    /// be null.
    /// </summary>
    private readonly IList<IRJCheckItem> checkedItems;
    /// <summary>
    /// Every native object GetStoragesList fetches from the manager passes through Get or Items on
    /// it.
    /// </summary>
    private readonly ComCleaner cleaner;
    /// <summary>Инициализация</summary>
    public OutlookStoragesLoader(ComCleaner cleaner, IList<IRJCheckItem> checkedItems)
    {
        this.cleaner = cleaner;
        this.checkedItems = checkedItems;
    }
    /// <summary>Отфильтрованные папки хранилищ</summary>
    public IList<IRJStorageInfo> GetStoragesList()
    {
        // Stays empty when checkedItems is null or no item is checked.
        var storages = new List<IRJStorageInfo>();

        if(checkedItems != null)
        {
            var manager = StaticLoaders.Manager;

            foreach(var item in checkedItems)
            {
                // Only SimpleCheck and CompleteCheck count; any other state skips the item.
                if(item.CheckState == OutlookCheckState.SimpleCheck || item.CheckState == OutlookCheckState.CompleteCheck)
                {
                    // A checked Root item adds every enabled storage of the storage loader.
                    // Nothing removes duplicates, so two Root items, or a Root plus a Storages
                    // item, can add the same storage twice.
                    if(item.FolderType == OutlookFolderType.Root)
                    {
                        var loader = cleaner.Get<IRJStorageLoader>(manager.StorageLoader);
                        var root = cleaner.Get<IRJStorageCollection>(loader.Storages);
                        var subStorages = cleaner.Items<IRJStorageInfo>(root.Items);
                        storages.AddRange(subStorages.Where(x => !x.IsDisabled));
                    }
                    else if(item.FolderType == OutlookFolderType.Storages)
                    {
                        // A Storages item is resolved by the manager's SearchStorage; a null
                        // result or a disabled storage is skipped.
                        var storageInfo = cleaner.Get<IRJStorageInfo>(manager.SearchStorage(item));

                        if(storageInfo != null && !storageInfo.IsDisabled)
                            storages.Add(storageInfo);
                    }
                }
            }
        }

        return storages;
    }
}

/// <summary>Инициализация потоко зависимых обьектов сбоки</summary>
public class StaticLoaders
{
    /// <summary>
    /// Used both by the DllImport below and, off Windows, as the name of the assembly loaded from
    /// the product folder.
    /// </summary>
    private const string AddinFileName = "TordeLor.Component.Outlook.Addin.dll";

    /// <summary>Получение адреса менеджера потока</summary>
    [DllImport(AddinFileName, EntryPoint = "#8", CallingConvention = CallingConvention.Cdecl)]
    private static extern uint RJ_GetThreadManagerAddress(out IntPtr manager);

    /// <summary>
    /// Off Windows there is no native add-in: the host's stand-in, a managed assembly of the same
    /// name beside this one, serves the export; its address is a GCHandle of the manager.
    /// </summary>
    private static readonly bool IsNativeHost = Environment.OSVersion.Platform == PlatformID.Win32NT;

    /// <summary>
    /// Yields the export's return value and the manager address. On Windows it calls the native
    /// export directly; elsewhere it finds type "Exports" and its method by reflection.
    /// </summary>
    private static uint GetThreadManagerAddress(out IntPtr manager)
    {
        if(IsNativeHost)
            return RJ_GetThreadManagerAddress(out manager);

        // Reflection passes the out argument through an object array; Invoke writes the out value
        // back into args[0], which is read after the call.
        object[] args = { IntPtr.Zero };
        var export = System.Reflection.Assembly.LoadFrom(Path.Combine(Globals.ProductFolder, AddinFileName)).GetType("Exports").GetMethod("RJ_GetThreadManagerAddress");
        uint result = (uint)export.Invoke(null, args);
        manager = (IntPtr)args[0];
        return result;
    }

    /// <summary>
    /// On Windows the address is an IUnknown pointer, wrapped with GetUniqueObjectForIUnknown so
    /// each call gets its own runtime callable wrapper; elsewhere it is a GCHandle and its Target
    /// is the manager.
    /// </summary>
    private static object GetObjectAt(IntPtr address)
    {
        return IsNativeHost ? Marshal.GetUniqueObjectForIUnknown(address) : GCHandle.FromIntPtr(address).Target;
    }

    /// <summary>
    /// Only COM wrappers are released; managed objects from the non-Windows path are left to the
    /// garbage collector.
    /// </summary>
    private static void Release(object obj)
    {
        if(Marshal.IsComObject(obj))
            Marshal.ReleaseComObject(obj);
    }

    /// <summary>
    /// Set on the first RootManager read and reset to zero by DestroyThreadProperties, which makes
    /// the next read call the export again.
    /// </summary>
    private static IntPtr rootManagerAddress;
    /// <summary>
    /// Guards threadsProperties and the root teardown.
    /// </summary>
    private static readonly object syncRoot = new object();
    /// <summary>
    /// Managed thread id mapped to that thread's key-to-value map; Manager stores itself under
    /// typeof(IRJSessionManager).
    /// </summary>
    private static readonly Dictionary<int, Dictionary<object, object>> threadsProperties = new Dictionary<int, Dictionary<object, object>>();

    /// <summary>Главный менеджер Outlook</summary>
    public static IRJSessionManager RootManager
    {
        get
        {
            // The export is asked only while the address is zero. After that, each read wraps the
            // same address anew, so on Windows each read returns a fresh wrapper.
            if(rootManagerAddress == IntPtr.Zero)
            {
                GetThreadManagerAddress(out rootManagerAddress);

                if(rootManagerAddress == IntPtr.Zero)
                    throw new Exception("Не удалось получить адрес рутового менеджера.");
            }

            // "as" yields null when the object is not a session manager, which Manager turns into
            // an exception.
            return GetObjectAt(rootManagerAddress) as IRJSessionManager;
        }
    }

    /// <summary>Менеджер Outlook</summary>
    public static IRJSessionManager Manager
    {
        get
        {
            // The first read on a thread finds nothing and creates a child manager from the root,
            // using the root's own flags.
            var manager = GetThreadProperty<IRJSessionManager>(typeof(IRJSessionManager));

            if(manager == null)
            {
                var rootManager = RootManager;

                if(rootManager == null)
                    throw new Exception(Resources.StrFailedGetRootManager);

                if((manager = rootManager.Create(rootManager.Flags)) == null)
                    throw new Exception(Resources.StrFailedCreateSessionManager);

                // The UI culture is set before its LCID is read into the manager below.
                Utilities.SetUICulture();
                DebugWriter.Initialize();

                // A COMException here becomes the localized MAPI-session error. The manager is
                // cached only if assigning the culture succeeded.
                try
                {
                    manager.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;
                    SetThreadProperty(typeof(IRJSessionManager), manager);
                }
                catch(COMException exc)
                {
                    throw new Exception(string.Format(Resources.Fmt1FailedInitializeMAPISession, exc.Message));
                }
            }

            // The manager works on the session of this thread's Outlook logon (the add-in's or the
            // executor's), taken again when that logon has logged on anew.
            IOutlookLogon logon = OutlookExecutor.Logon;
            // Checked on every read, not only on creation. A disconnected manager is initialized
            // with the logon's session, the logon's version and the manager's own flags. If the
            // logon is not connected either, the manager is returned unconnected.
            if(!manager.IsConnected && logon.IsConnected)
                manager.Initialize(logon.Session, logon.Version, manager.Flags);

            return manager;
        }

        // Null removes and tears down this thread's manager through SetThreadProperty. A non-null
        // value replaces the stored one without freeing it.
        set
        {
            SetThreadProperty(typeof(IRJSessionManager), value);
        }
    }
    /// <summary>Признак существования менеджера</summary>
    public static bool HasManager { get { return GetThreadProperty<IRJSessionManager>(typeof(IRJSessionManager)) != null; } }

    /// <summary>Получить обьект по ключу обьекта, обьекта не существует в данном потоке</summary>
    /// <typeparam name="T">Тип обьекта</typeparam>
    /// <param name="key">Ключ-обертка для обьекта</param>
    /// <returns>Обьект из потока либо null</returns>
    public static T GetThreadProperty<T>(object key)
    {
        // Values set on one thread are not visible on another, because the map is chosen by this
        // id.
        int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
        Dictionary<object, object> thread;

        lock(syncRoot)
        {
            if(threadsProperties.TryGetValue(id, out thread))
            {
                object prop;

                if(thread.TryGetValue(key, out prop))
                    return (T)prop;
            }
        }
        return default(T);
    }

    /// <summary>Установить обьект к ключу обьекта, если обьект существует, обьекте удаляется</summary>
    /// <param name="key">Ключ-обертка для обьекта</param>
    /// <param name="value">Обьект который нужно добавить</param>
    public static void SetThreadProperty(object key, object value)
    {
        int id = System.Threading.Thread.CurrentThread.ManagedThreadId;

        lock(syncRoot)
        {
            Dictionary<object, object> thread;

            // The thread's map is created on first use, even when the value is null.
            if(!threadsProperties.TryGetValue(id, out thread))
            {
                thread = new Dictionary<object, object>();
                threadsProperties[id] = thread;
            }

            // Overwriting a key leaves the previous value as is; only a null value triggers
            // cleanup.
            if(value != null)
            {
                thread[key] = value;
            }
            else
            {
                object previuos;

                // Cleanup happens only if the key was present. A manager gets UninitializeMAPI,
                // Free and COM release; any other value is disposed if it is IDisposable.
                if(thread.TryGetValue(key, out previuos))
                {
                    thread.Remove(key);

                    IRJSessionManager manager = previuos as IRJSessionManager;

                    if(manager != null)
                    {
                        try
                        {
                            // A failure here is swallowed so that Free and Release still run.
                            manager.UninitializeMAPI();
                        }
                        catch
                        {
                        }

                        manager.Free();
                        Release(manager);
                    }
                    else
                    {
                        IDisposable disposable = previuos as IDisposable;

                        if(disposable != null)
                            disposable.Dispose();
                    }
                }
            }
        }
    }
    /// <summary>Удаление обьектов из всех потоков</summary>
    public static void DestroyThreadProperties()
    {
        // The same per-value cleanup as SetThreadProperty with null, applied to every thread's
        // values under the lock.
        lock(syncRoot)
        {
            foreach(var thread in threadsProperties)
            {
                foreach(var prop in thread.Value)
                {
                    IRJSessionManager manager = prop.Value as IRJSessionManager;

                    if(manager != null)
                    {
                        try
                        {
                            manager.UninitializeMAPI();
                        }
                        catch {}

                        manager.Free();
                        Release(manager);
                    }
                    else
                    {
                        IDisposable disposable = prop.Value as IDisposable;

                        if(disposable != null)
                            disposable.Dispose();
                    }
                }
            }

            // Cleared so that later Manager reads on any thread create fresh managers.
            threadsProperties.Clear();

            // The root goes last, after all child managers. On Windows, Marshal.Release drops the
            // reference the export handed out; elsewhere the GCHandle is freed.
            if(rootManagerAddress != IntPtr.Zero)
            {
                IRJSessionManager session = (IRJSessionManager)GetObjectAt(rootManagerAddress);

                session.Free();
                Release(session);
                if(IsNativeHost)
                    Marshal.Release(rootManagerAddress);
                else
                    GCHandle.FromIntPtr(rootManagerAddress).Free();
                rootManagerAddress = IntPtr.Zero;
            }
        }
    }
    /// <summary>Создание адреса</summary>
    public static IRJAddressInfo CreateAddress() { return (IRJAddressInfo)Manager.CreateObject(OutlookObjectType.Address); }
    /// <summary>Создание учетной записи</summary>
    public static IRJAccount CreateAccount() { return (IRJAccount)Manager.CreateObject(OutlookObjectType.AccountInfo); }
    /// <summary>Создание встречи</summary>
    public static IRJAppointment CreateAppointment() { return (IRJAppointment)Manager.CreateObject(OutlookObjectType.Appointment); }
    /// <summary>Создание задачи</summary>
    public static IRJTask CreateTask() { return (IRJTask)Manager.CreateObject(OutlookObjectType.Task); }
    /// <summary>Создание протокола</summary>
    public static IRJJournal CreateJournal() { return (IRJJournal)Manager.CreateObject(OutlookObjectType.Journal); }
    /// <summary>Создание заметки</summary>
    public static IRJNote CreateNote() { return (IRJNote)Manager.CreateObject(OutlookObjectType.Note); }
    /// <summary>Создание сообщения</summary>
    public static IRJMessage CreateMessage() { return (IRJMessage)Manager.CreateObject(OutlookObjectType.Message); }
    /// <summary>Создание контакта</summary>
    public static IRJContact CreateContact() { return (IRJContact)Manager.CreateObject(OutlookObjectType.Contact); }
    /// <summary>Создание объекта</summary>
    public static IRJItem CreateItem() { return (IRJItem)Manager.CreateObject(OutlookObjectType.Item); }
    /// <summary>Создание автозаполнения</summary>
    public static IRJAutocomplete CreateAutocomplete() { return (IRJAutocomplete)Manager.CreateObject(OutlookObjectType.Autocomplete); }
    /// <summary>Создание элемента автозаполнения</summary>
    public static IRJAutocompleteItem CreateAutocompleteItem() { return (IRJAutocompleteItem)Manager.CreateObject(OutlookObjectType.AutocompleteItem); }
    /// <summary>Создание вложения</summary>
    public static IRJAttachment CreateAttachment() { return (IRJAttachment)Manager.CreateObject(OutlookObjectType.Attachment); }
    /// <summary>Создание информации об папке</summary>
    public static IRJFolderInfo CreateFolderInfo() { return (IRJFolderInfo)Manager.CreateObject(OutlookObjectType.FolderInfo); }
    /// <summary>Создание информации о хранилище</summary>
    public static IRJStorageInfo CreateStorageInfo() { return (IRJStorageInfo)Manager.CreateObject(OutlookObjectType.StorageInfo); }
    /// <summary>Создание категории записи</summary>
    public static IRJCategory CreateCategory() { return (IRJCategory)Manager.CreateObject(OutlookObjectType.Category); }
    /// <summary>Создание строки данных</summary>
    public static IRJCheckItem CreateCheckItem() { return (IRJCheckItem)Manager.CreateObject(OutlookObjectType.CheckItem); }
    /// <summary>Создание списка адресов</summary>
    public static IRJAddressBook CreateAddressBook() { return (IRJAddressBook)Manager.CreateObject(OutlookObjectType.AddressBook); }
    /// <summary>Создание настройки доступа</summary>
    public static IRJAccessControl CreateAccessControl() { return (IRJAccessControl)Manager.CreateObject(OutlookObjectType.AccessControl); }
    /// <summary>Создание списка настроек доступа</summary>
    public static IRJAccessControlCollection CreateAccessControlCollection() { return (IRJAccessControlCollection)Manager.CreateObject(OutlookObjectType.AccessControlCollection); }
}
}
