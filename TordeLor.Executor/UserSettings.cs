/*
 * Keeps one shared settings object, created on the first LoadSettings call and filled from the
 * settings file if that file exists; SaveSettings writes it back only once it has been loaded.
 * Typed getters and setters read and write window bounds, window state, a display name and a
 * culture under keys from i.hf. Each getter returns a fixed default when its key is missing, and
 * each setter passes Data.Set a test that is true only for values other than that default.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Executor.Generic;

internal sealed class UserSettings : TordeLor.Executor.Generic.DataObject
{
    private static UserSettings instance;

    public static UserSettings LoadSettings()
    {
        if (instance == null)
        {
            instance = new UserSettings();
            if (File.Exists(AppPaths.SettingsFilePath))
            {
                using (FileStream fs = File.OpenRead(AppPaths.SettingsFilePath))
                    instance.Deserialize(fs, null);
            }
        }
        return instance;
    }

    public static void SaveSettings()
    {
        if (instance != null)
        {
            instance.Save(AppPaths.SettingsFilePath);
        }
    }

    public bool HasWindowPosition()
    {
        // Uses the same keys as GetLeft and GetTop, so it can tell a stored position apart from
        // the 0 those getters return when the key is missing.
        return Data.ContainsKey(i.hf(708728504)) || Data.ContainsKey(i.hf(708728488));
    }

    public int GetLeft()
    {
        return Data.Get<int>(i.hf(708728504), 0);
    }
    public void SetLeft(int value)
    {
        Data.Set<int>(i.hf(708728504), value, v => v != 0);
    }

    public int GetTop()
    {
        return Data.Get<int>(i.hf(708728488), 0);
    }
    public void SetTop(int value)
    {
        Data.Set<int>(i.hf(708728488), value, v => v != 0);
    }

    public int GetHeight()
    {
        return Data.Get<int>(i.hf(708728472), 600);
    }
    public void SetHeight(int value)
    {
        Data.Set<int>(i.hf(708728472), value, v => v != 600);
    }

    public int GetWidth()
    {
        return Data.Get<int>(i.hf(708728468), 500);
    }
    public void SetWidth(int value)
    {
        Data.Set<int>(i.hf(708728468), value, v => v != 500);
    }

    public FormWindowState GetWindowState()
    {
        String state = Data.Get<String>(i.hf(708728449));
        FormWindowState value;
        // A missing, empty or unparsable value yields Normal; a stored "Maximized" gives
        // FormWindowState.Maximized.
        return String.IsNullOrEmpty(state) || !Utilities.TryParseEnum<FormWindowState>(state, out value) ? FormWindowState.Normal : value;
    }
    public void SetWindowState(FormWindowState value)
    {
        Data.Set<String>(i.hf(708728449), value.ToString(), v => v != FormWindowState.Normal.ToString());
    }

    public String GetDisplayName()
    {
        return Data.Get<String>(i.hf(708728573), String.Empty);
    }
    public void SetDisplayName(String value)
    {
        Data.Set<String>(i.hf(708728573), value, v => !String.IsNullOrEmpty(v));
    }

    public String GetCulture()
    {
        return Data.Get<String>(i.hf(708728544), String.Empty);
    }
    public void SetCulture(String value)
    {
        Data.Set<String>(i.hf(708728544), value, v => !String.IsNullOrEmpty(v));
    }
}
