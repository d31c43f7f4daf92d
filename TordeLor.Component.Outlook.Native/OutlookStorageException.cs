/*
 * Carries an error message together with the storage it concerns, set once by the constructor and
 * exposed read-only through Storage.
 */
using System;
using System.Security.Permissions;

namespace TordeLor.Component.Outlook.Native
{
  /// <summary>
  /// Behandelter Fehler auf einem Outlook-Storage 
  /// </summary>
  public class OutlookStorageException : Exception
  {
    private IOutlookStorageInfo _Storage;

    public OutlookStorageException(IOutlookStorageInfo storage, string message)
      : base(message)
    {
      _Storage = storage;
    }

    public IOutlookStorageInfo Storage
    {
      get { return _Storage; }
    }
  }
}
