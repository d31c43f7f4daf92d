/*
 * A registry key of the component's settings (groups, rules, triggers, quick texts, execution
 * settings) with typed values. A key name is a full path whose first part names the hive
 * (HKEY_CURRENT_USER or HKCU, HKEY_LOCAL_MACHINE or HKLM); a path without a hive is under the
 * current user. Guids and strings are kept as strings, booleans, numbers and enums as DWORDs,
 * string lists as multi-strings. A missing value reads as null, false, 0 or Guid.Empty.
 * Works on Windows' registry and on Mono's file-backed one.
 */
using System;
using Microsoft.Win32;

namespace TordeLor.Engine.Component.Outlook
{
    public class RegistryHelper
    {
        readonly RegistryKey key;

        RegistryHelper(RegistryKey key)
        {
            this.key = key;
        }

        static RegistryHelper Wrap(RegistryKey key)
        {
            return key == null ? null : new RegistryHelper(key);
        }

        /// <summary>
        /// The hive named by the path's first part, and in subKeyName the rest of the path.
        /// </summary>
        public static RegistryHelper GetBaseKeyFromKeyName(string keyName, out string subKeyName)
        {
            string path = (keyName ?? string.Empty).Replace('/', '\\').Trim('\\');
            int separator = path.IndexOf('\\');
            string hive = separator < 0 ? path : path.Substring(0, separator);
            RegistryKey root;
            switch (hive.ToUpperInvariant())
            {
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    root = Registry.CurrentUser;
                    break;
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    root = Registry.LocalMachine;
                    break;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    root = Registry.ClassesRoot;
                    break;
                case "HKEY_USERS":
                case "HKU":
                    root = Registry.Users;
                    break;
                default:
                    subKeyName = path;
                    return new RegistryHelper(Registry.CurrentUser);
            }
            subKeyName = separator < 0 ? string.Empty : path.Substring(separator + 1);
            return new RegistryHelper(root);
        }

        /// <summary>
        /// Opens the key of a full path for reading; null when it does not exist.
        /// </summary>
        public static RegistryHelper OpenReadKey(string keyName)
        {
            string subKeyName;
            return GetBaseKeyFromKeyName(keyName, out subKeyName).OpenSubKey(subKeyName);
        }

        public RegistryHelper OpenSubKey(string name)
        {
            return OpenSubKey(name, false);
        }

        public RegistryHelper OpenSubKey(string name, bool writable)
        {
            return Wrap(string.IsNullOrEmpty(name) ? key : key.OpenSubKey(name, writable));
        }

        public RegistryHelper CreateSubKey(string name)
        {
            return Wrap(key.CreateSubKey(name));
        }

        /// <summary>
        /// Deletes the key and all below it; a key that does not exist is left as it is.
        /// </summary>
        public void DeleteSubKeyTree(string name)
        {
            using (RegistryKey sub = key.OpenSubKey(name))
            {
                if (sub == null)
                {
                    return;
                }
            }
            key.DeleteSubKeyTree(name);
        }

        public string[] GetSubKeyNames()
        {
            return key.GetSubKeyNames();
        }

        public void Close()
        {
            key.Close();
        }

        public object GetValue(string name)
        {
            return key.GetValue(name);
        }

        public void SetValue(string name, object value)
        {
            key.SetValue(name, value);
        }

        public string GetString(string name)
        {
            object value = key.GetValue(name);
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// A null string removes the value, so it reads back as null.
        /// </summary>
        public void SetString(string name, string value)
        {
            if (value == null)
            {
                key.DeleteValue(name, false);
            }
            else
            {
                key.SetValue(name, value, RegistryValueKind.String);
            }
        }

        public int GetInt(string name)
        {
            object value = key.GetValue(name);
            return value == null ? 0 : Convert.ToInt32(value);
        }

        public void SetInt(string name, int value)
        {
            key.SetValue(name, value, RegistryValueKind.DWord);
        }

        public bool GetBool(string name)
        {
            return GetInt(name) != 0;
        }

        public void SetBool(string name, bool value)
        {
            SetInt(name, value ? 1 : 0);
        }

        public Guid GetGuid(string name)
        {
            string value = GetString(name);
            Guid guid;
            return value != null && Guid.TryParse(value, out guid) ? guid : Guid.Empty;
        }

        public void SetGuid(string name, Guid value)
        {
            SetString(name, value.ToString("B"));
        }

        public T GetEnum<T>(string name) where T : struct
        {
            return (T)Enum.ToObject(typeof(T), GetInt(name));
        }

        public void SetEnum<T>(string name, T value) where T : struct
        {
            SetInt(name, Convert.ToInt32(value));
        }

        public string[] GetStrings(string name)
        {
            object value = key.GetValue(name);
            if (value is string[])
            {
                return (string[])value;
            }
            return value == null ? null : new string[] { value.ToString() };
        }

        public void SetStrings(string name, string[] value)
        {
            if (value == null)
            {
                key.DeleteValue(name, false);
            }
            else
            {
                key.SetValue(name, value, RegistryValueKind.MultiString);
            }
        }

        public string[] LoadStringArray(string name)
        {
            return GetStrings(name);
        }
    }
}
