namespace TordeLor.Controls.WinForms
{
	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.Runtime.CompilerServices.CompilerGenerated]
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	public class Images
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("TordeLor.Controls.WinForms.Images", typeof(Images).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		public static global::System.Drawing.Icon IconMain
		{
			get
			{
				object obj = ResourceManager.GetObject("IconMain", resourceCulture);
				return (global::System.Drawing.Icon)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageAbort16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageAbort16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageAbout16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageAbout16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageBack16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageBack16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageBrowse16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageBrowse16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageBrowse24
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageBrowse24", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageCheck16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageCheck16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageCopy16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageCopy16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageDelete16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageDelete16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageDonate
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageDonate", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageDown16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageDown16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageEdit16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageEdit16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageEmail16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageEmail16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageError16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageError16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageExit16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageExit16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageFavorite16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageFavorite16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageHelp16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageHelp16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageHome16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageHome16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageNew16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageNew16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageNoSubfolders16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageNoSubfolders16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageOptions16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageOptions16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageRename16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageRename16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageRule16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageRule16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageSave16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageSave16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageStart16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageStart16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageStop16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageStop16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageSubfolders16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageSubfolders16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageUncheck16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageUncheck16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageUnfavorite16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageUnfavorite16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageUnfilter16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageUnfilter16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageUp16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageUp16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageUpDown16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageUpDown16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageVideo16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageVideo16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public static global::System.Drawing.Bitmap ImageWrap16
		{
			get
			{
				object obj = ResourceManager.GetObject("ImageWrap16", resourceCulture);
				return (global::System.Drawing.Bitmap)obj;
			}
		}

		public Images()
		{
		}
	}
}
