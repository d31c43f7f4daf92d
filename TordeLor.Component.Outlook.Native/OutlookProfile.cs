using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Reflection;
using System.IO;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
  /// <summary>
  /// Repräsentiert ein Outlookprovilobjekt
  /// </summary>
  public partial class OutlookProfile : IOutlookProfile
  {
    /// <summary>
    /// Die Instanz die dieses Profil verwaltet
    /// </summary>
    private OutlookLogon _Logon;
    
    /// <summary>
    /// Gibt den Namen des Profils an
    /// </summary>
    private String _Name;

    /// <summary>
    /// Die Datendienstinformationen für dieses Profil
    /// </summary>
    private List<IOutlookService> _Services;

    /// <summary>
    /// Mutex gegen mehrfache Instanzierung
    /// </summary>
    private static Mutex _Mutex;

    /// <summary>
    /// Gibt die Eindeutige Kennung einer Registry-Instanz an.
    /// </summary>
    private static String _ProfileMarker;

    /// <summary>
    /// Initialisiert eine neue Instanz der OutlookProfile-Klasse
    /// </summary>
    public OutlookProfile(OutlookLogon logon, String name)
    {
      _Name = name;
      _Logon = logon;
    }

    /// <summary>
    /// Erzeugt das Mutexobjekt mit dem sichergestellt wird das die Klasse nur einmal instanziert wird
    /// </summary>
    static OutlookProfile()
    {
      _ProfileMarker = ((GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false)[0]).Value + "-Profile";
      bool initiallyOwned = false;
      _Mutex = new Mutex(initiallyOwned, _ProfileMarker);
    }

    public virtual String Name
    {
      get { return _Name; }
    }

    #region Enklapsulierte Mapi-Dienste

    public virtual List<IOutlookService> ExchangeServices
    {
      get
      {
        List<IOutlookService> result = new List<IOutlookService>();
        foreach (IOutlookService service in Services)
        {
          if (service.ServiceName == "MSEMS")
            result.Add(service);
        }
        return result;
      }
    }

    public virtual List<IOutlookService> PstServices
    {
      get
      {
        //File-Provider
        List<IOutlookService> result = new List<IOutlookService>();
        foreach (IOutlookService service in Services)
        {
          if (service.ServiceName == "MSPST MS" || service.ServiceName == "MSUPST MS")
            result.Add(service);
        }
        return result;
      }
    }

    /// <summary>
    /// Sucht nach einem anderen Dienst anhand des UidHash
    /// </summary>
    public virtual IOutlookService SearchService(UInt64 uidHash)
    {
      foreach (IOutlookService service in Services)
      {
        if (service.UidHash == uidHash)
          return service;
      }
      return null;
    }

    /// <summary>
    /// Liefert den Standard Exchange-Provider
    /// </summary>
    public virtual IOutlookService GetDefaultExchangeService()
    {
      List<IOutlookService> exchangeServices = ExchangeServices;
      if (exchangeServices.Count == 1)
        return exchangeServices[0];

      foreach (IOutlookService service in exchangeServices)
      {
        if (service.IsLegacy == true)
          return service;

        if ((service.ResourceFlags & 1) == 1)
          return service;
      }
      return null;
    }

    /// <summary>
    /// Sucht einen PST-Provider
    /// </summary>
    public virtual IOutlookService SearchPstFile(String filename)
    {
      String fullPath = Path.GetFullPath(filename);
      foreach (IOutlookService service in PstServices)
      {
        foreach (IOutlookProvider provider in service.Providers)
        {
          if (!String.IsNullOrEmpty(provider.PstFilename))
          {
            if (String.Compare(provider.PstFilename, fullPath, true) == 0)
            {
              return service;
            }
          }
        }
      }
      return null;
    }
    #endregion

    /// <summary>
    /// Ermittelt einen Eindeutigen Anzeigenamen für den Service
    /// </summary>
    /// <param name="displayName"></param>
    private String GetUniqueDisplayName(String displayName)
    {
      bool found = false;
      foreach(IOutlookService item in Services)
      {
        if(!String.IsNullOrEmpty(item.DisplayName))
        {
          if(String.Compare(item.DisplayName, displayName, true) == 0)
          {
            found = true;
            break;
          }
        }
      }
      if (!found)
        return displayName;
      for (int i = 2; ; i++)
      {
        String candidate = displayName + " (" + i + ")";
        if (GetUniqueDisplayName(candidate) == candidate)
          return candidate;
      }
    }
  }
}
