using System;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Represents the base class for outlook profile related controls.
	/// </summary>
	public class OutlookProfileCtrl : UserControl
	{
		#region Private data members

		/// <summary>
		/// Contains a value which indicates whether to ignore errors.
		/// </summary>
		protected bool ignoreErrors = false;
		/// <summary>
		/// Contains a value which indicates current profile name.
		/// </summary>
		protected string profileName;
		/// <summary>
		/// Represents a array of DataCollection.
		/// </summary>
		protected DataCollection[] properties;
		private bool initFailed;
		private IOutlookLogon logon;

		#endregion

		#region Private functions and event handlers

		/// <summary>
		/// Gets whether initialization failed.
		/// </summary>
		public bool InitializeFailed
		{
			get
			{
				return this.initFailed;
			}
		}
		private void SetInitializeFailed(bool value)
		{
			this.initFailed = value;
		}

		#endregion

		#region Public events

		/// <summary>
		/// Occurs when properties changed.
		/// </summary>
		public event EventHandler PropertiesChanged;

		#endregion

		#region Internal properties

		/// <summary>
		/// Gets or sets the logon instance associated with this control.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public IOutlookLogon Logon
		{
			get
			{
				return this.logon;
			}
			set
			{
				this.logon = value;
			}
		}

		/// <summary>
		/// Gets whether the control is invalid.
		/// </summary>
		public virtual bool Invalid
		{
			get
			{
				try
				{
					if (String.IsNullOrEmpty(profileName))
					{
						return true;
					}
					if (Logon.IsConnected)
					{
						if (Logon.Profiles.Count == 0)
						{
							return true;
						}
						if (!Logon.Profiles.Contains(profileName))
						{
							return true;
						}
					}
				}
				catch (Exception)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets profile name.
		/// </summary>
		protected string ProfileName
		{
			get
			{
				return this.GetProperty<string>("ProfileName", "DefaultProfile");
			}
			set
			{
				this.SetProperty<string>("ProfileName", value);
			}
		}

		/// <summary>
		/// Gets or sets whether to ignore errors.
		/// </summary>
		protected bool IgnoreErrors
		{
			get
			{
				return this.GetProperty<bool>("IgnoreErrors", true);
			}
			set
			{
				this.SetProperty("IgnoreErrors", value);
			}
		}
		#endregion

		#region Internal functions

		/// <summary>
		/// Updates layout utility properties.
		/// </summary>
		public void UpdateLayoutProperties(System.Collections.Hashtable properties)
		{
			if (!this.InitializeFailed)
			{
				if (!Logon.IsConnected)
				{
					this.ProfileName = this.InitializeLogon(this.ProfileName);
				}
			}
			else
			{
				this.ProfileName = null;
			}
			properties[typeof(IOutlookLogon)] = this.Logon;
		}

		/// <summary>
		/// Loads profile into the logon provider.
		/// </summary>
		protected string LoadProfile(string profile)
		{
			this.Logon = OutlookExecutor.Logon;
			if (!this.Logon.IsConnected)
			{
				profile = this.InitializeLogon(profile);
			}
			else if (String.IsNullOrEmpty(profile))
			{
				profile = this.Logon.DefaultProfile;
			}

			if (this.Logon.CurrentProfile != profile)
			{
				profile = this.InitializeLogon(profile);
			}

			return profile;
		}

		/// <summary>
		/// Initializes logon with specified profile.
		/// </summary>
		protected string InitializeLogon(string profile)
		{
			try
			{
				this.SetInitializeFailed(false);
				this.Logon = OutlookExecutor.Logon;
				if (String.IsNullOrEmpty(profile))
				{
					this.Logon.Initialize(null, null, null, null, true, OutlookVersion.Outlook2000);
					return this.Logon.CurrentProfile;
				}
				else if (!this.Logon.IsConnected || this.Logon.CurrentProfile != profile)
				{
					if (this.Logon.Initialize(profile, null, null, null, false, OutlookVersion.Outlook2000))
					{
						return this.Logon.CurrentProfile;
					}
					if (this.Logon.Profiles.Count == 0)
					{
						this.SetInitializeFailed(true);
						return null;
					}
					if (MessageBox.Show(String.Format(Resources2.TextResource07, profile),
						Globals.ProductName, MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						this.Logon.Initialize(null, null, null, null, true, OutlookVersion.Outlook2000);
						return this.Logon.DefaultProfile;
					}
				}
			}
			catch (Exception ex)
			{
				string message = String.Format(Resources2.TextResource03, ex.Message);
				MessageBox.Show(message, Globals.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				profile = this.Logon.IsConnected ? this.Logon.CurrentProfile : null;
				this.SetInitializeFailed(true);
			}
			return profile;
		}

		/// <summary>
		/// Updates profile.
		/// </summary>
		protected virtual void UpdateProfile()
		{
			if (this.Logon.IsConnected)
			{
				if (this.Logon.Profiles.Count == 0)
				{
					throw new Exception(Resources2.TextResource62);
				}
			}
		}

		/// <summary>
		/// Gets property from one of property collection.
		/// </summary>
		/// <typeparam name="T">Type of the value.</typeparam>
		protected T GetProperty<T>(string name)
		{
			try
			{
				if (properties != null && properties.Length == 1)
				{
					return properties[0].Get<T>(name);
				}
			}
			catch
			{
			}
			return default(T);
		}

		/// <summary>
		/// Gets property from one of property collection, if the property does not exist, it returns the default value.
		/// </summary>
		/// <typeparam name="T">Type of the value.</typeparam>
		protected T GetProperty<T>(string name, T defaultValue)
		{
			try
			{
				if (properties != null && properties.Length == 1)
				{
					return properties[0].Get<T>(name, defaultValue);
				}
			}
			catch
			{
			}
			return default(T);
		}

		/// <summary>
		/// Updates invalid status.
		/// </summary>
		protected void UpdateInvalidStatus()
		{
			if (this.PropertiesChanged != null)
			{
				this.PropertiesChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Sets property in the property collection, if exactly one collection exists.
		/// </summary>
		/// <typeparam name="T">Type of the value.</typeparam>
		protected void SetProperty<T>(string name, T value)
		{
			if (properties != null)
			{
				if (properties.Length == 1)
				{
					properties[0][name] = value;
					this.UpdateInvalidStatus();
				}
			}
		}
		#endregion
	}
}
