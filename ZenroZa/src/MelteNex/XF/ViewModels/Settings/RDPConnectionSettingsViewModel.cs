/*
 * Picker-backed view models for desktop size, RDP colour depth and VNC colour depth, each reading
 * its starting selection from the shared settings user data in its constructor and writing it back
 * in SaveSettings. The composite RDP view model builds three children over one settings object,
 * has each save without writing, then persists once. Passing writeToFile false lets a parent batch
 * several saves into a single Write call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using XLabs.Ioc;
using MelteNex.XF.Forms;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using MelteNex.XF.Resources;

namespace MelteNex.XF.ViewModels.Settings
{
	public class OverrideDesktopSizeViewModel : ViewModel
	{
		/// <summary>
		/// Index 0 means no override and the last entry opens a custom prompt; the fixed sizes
		/// between them stay sorted by width then height so InsertDisplaySize can find a slot.
		/// </summary>
		readonly ObservableCollection<string> _densityStrings = new ObservableCollection<string>(new[]
		{
			AppResources.OverrideDisplayDensity_Auto,
			"1280 x 720 (HD 720p)",
			"1600 x 900 (HD+)",
			"1920 x 1080 (Full HD)",
			"2560 x 1440 (QHD)",
			AppResources.OverrideDisplayDensity_Native
		});

		public ObservableCollection<string> DensityStrings
		{
			get { return _densityStrings; }
		}

		int _densitySelectedIndex;
		public int DensitySelectedIndex
		{
			get { return _densitySelectedIndex; }
			set
			{
				int previousIndex = _densitySelectedIndex;
				if (SetProperty(ref _densitySelectedIndex, value))
				{
					// Choosing the last entry asks for a size; a positive result becomes a new
					// list entry that is then selected.
					if (_densitySelectedIndex == DensityStrings.Count - 1) //Native
					{
						Device.BeginInvokeOnMainThread(async () =>
						{
							var display = Resolver.Resolve<IDisplay>();
							// The prompt's defaults put the longer side first and double small
							// sides, e.g. a 480x800 screen gives 1600 x 960.
							int width = Math.Max(display.Width, display.Height);
							int height = Math.Min(display.Width, display.Height);
							if (width < 960) width *= 2;
							if (height < 640) height *= 2;
							var size = await Dialogs.Instance.PromptDesktopSizeAsync(AppResources.OverrideDisplayDensity_Custom, width, height);
							if (size.Item1 > 0 && size.Item2 > 0)
								InsertDisplaySize(size.Item1, size.Item2);
							else
								SetProperty(ref _densitySelectedIndex, previousIndex);
						});
					}
				}
			}
		}

		protected MelteNex.XF.Settings.SettingsProviderBase settings;

		public OverrideDesktopSizeViewModel(MelteNex.XF.Settings.SettingsProviderBase settings)
		{
			this.settings = settings;

			if (settings.UserData.AlwaysOverrideRDPDesktopSize)
			{
				InsertDisplaySize(settings.UserData.RDPDesktopWidth, settings.UserData.RDPDesktopHeight);
			}
		}

		/// <summary>
		/// Selects the entry matching the size, adding one first if it is absent.
		/// </summary>
		private void InsertDisplaySize(int width, int height)
		{
			var desktopStr = $"{width} x {height}";
			int selectIndex = DensityStrings.IndexOf(desktopStr);
			if (selectIndex < 0)
			{
				int i;
				// The scan skips the Auto entry and stops before Native, so an insert never lands
				// at either end. Example: for 1600 x 1000 it passes 1280, moves past 1600 x 900
				// because 900 is below 1000, and breaks at 1920, inserting at index 3.
				for (i = 1; i < DensityStrings.Count - 1; i++)
				{
					var displayResolution = DensityStrings[i].Split('x');
					// int.Parse accepts the spaces around "x"; the height part drops any "(label)"
					// suffix, so "1920 x 1080 (Full HD)" gives 1920 and 1080.
					var iWidth = int.Parse(displayResolution[0]);
					var iHeight = int.Parse(displayResolution[1].Split('(')[0]);
					if (iWidth < width)
						continue;
					if (iWidth > width)
						break;
					if (iHeight >= height)
						break;
				}
				DensityStrings.Insert(i, desktopStr);
				selectIndex = i;
			}
			DensitySelectedIndex = selectIndex;
		}

		public void SaveSettings(bool writeToFile = true)
		{
			// Auto clears the override and leaves the stored width and height unchanged.
			if (DensitySelectedIndex == 0)
				settings.UserData.AlwaysOverrideRDPDesktopSize = false;
			else
			{
				// The body runs at most once, and only when the selection is below the last index.
				for (int i = this.DensitySelectedIndex; i < this.DensityStrings.Count - 1; i++)
				{
					settings.UserData.AlwaysOverrideRDPDesktopSize = true;
					var dimension = this.DensityStrings[this.DensitySelectedIndex].Split('x');
					settings.UserData.RDPDesktopWidth = int.Parse(dimension[0]);
					settings.UserData.RDPDesktopHeight = int.Parse(dimension[1].Split('(')[0]);
					break;
				}
			}
			if (writeToFile)
			{
				settings.Write();
			}
		}
	}

	public class OverrideRDPColorDepthViewModel : ViewModel
	{
		public IList<string> bitsPerPixelStrings;
		public IList<string> BitsPerPixelStrings
		{
			get { return bitsPerPixelStrings; }
			set { SetProperty(ref bitsPerPixelStrings, value); }
		}
		int bitsPerPixelSelectedIndex;
		public int BitsPerPixelSelectedIndex
		{
			get { return bitsPerPixelSelectedIndex; }
			set { SetProperty(ref bitsPerPixelSelectedIndex, value); }
		}

		/// <summary>
		/// Picker index maps straight to these bit depths; index 0 means no override.
		/// </summary>
		readonly int[] colorSteps = new[] { 0, 8, 15, 16, 24, 32};
		protected MelteNex.XF.Settings.SettingsProviderBase settings;
		public OverrideRDPColorDepthViewModel(MelteNex.XF.Settings.SettingsProviderBase settings)
		{
			this.settings = settings;
			this.BitsPerPixelStrings = colorSteps.Select(TransformColorDepth).ToList();
			// Index 0 is used whenever no override is stored; otherwise the index is the stored
			// depth's position in colorSteps.
			this.BitsPerPixelSelectedIndex = !settings.UserData.AlwaysOverrideRDPColorDepth ? 0 : Array.IndexOf(colorSteps, settings.UserData.RDPColorDepth);
		}

		private string TransformColorDepth(int v)
		{
			// Looks up keys such as RDPSettings_16_BitsPerPixel.
			return AppResources.ResourceManager.GetString(string.Format("RDPSettings_{0}_BitsPerPixel", v), CultureInfo.CurrentCulture);
		}

		public void SaveSettings(bool writeToFile = true)
		{
			// Turning off the override also stores 0 as the depth.
			settings.UserData.AlwaysOverrideRDPColorDepth = BitsPerPixelSelectedIndex > 0;
			settings.UserData.RDPColorDepth = colorSteps[BitsPerPixelSelectedIndex];
			if (writeToFile)
			{
				settings.Write();
			}
		}
	}

	public class OverrideVNCColorDepthViewModel : ViewModel
	{
		readonly IList<string> pickerValues;

		public IList<string> PickerValues
		{
			get { return pickerValues; }
		}

		public int selectedIndex;
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set { SetProperty(ref selectedIndex, value); }
		}

		protected MelteNex.XF.Settings.SettingsProviderBase settings;

		public OverrideVNCColorDepthViewModel(MelteNex.XF.Settings.SettingsProviderBase settings)
		{
			this.pickerValues = new[]
			{
				AppResources.OverrideDisplayDensity_Auto,
				Strings.VNCSettings_8Bit,
				Strings.VNCSettings_16Bit,
			};
			this.settings = settings;
			// Index 1 is 8-bit, 2 is 16-bit and 0 is automatic.
			if (settings.UserData.AlwaysUseVNCEightBitMode)
			{
				int selectedIndex;
				if (settings.UserData.VNCEigthBitMode)
					selectedIndex = 1;
				else
					selectedIndex = 2;
				this.SelectedIndex = selectedIndex;
			}
			else
			{
				this.SelectedIndex = 0; // automatic
			}
		}

		public void SaveSettings(bool writeToFile = true)
		{
			(bool alwaysUseVNCool8b, bool vncCool8bit) = SelectedIndex switch
			{
				1 => (true, true),
				2 => (true, false),
				_ => (false, false),
			};
			settings.UserData.AlwaysUseVNCEightBitMode = alwaysUseVNCool8b;
			settings.UserData.VNCEigthBitMode = vncCool8bit;
			if (writeToFile)
			{
				settings.Write();
			}
		}
	}

	public class RDPConnectionSettingsViewModel : ViewModel, INavigatable, ISettingsPanelRegister
	{
		private MelteNex.XF.Settings.SettingsProviderBase settings;

		public SelectTemplateViewModel SelectTemplate { get; set; }

		public OverrideDesktopSizeViewModel OverrideDesktopSize { get; set; }

		public OverrideRDPColorDepthViewModel OverrideColorDepth { get; set; }

		public RDPConnectionSettingsViewModel(MelteNex.XF.Settings.SettingsProviderBase settings)
		{
			this.settings = settings;
			// The same settings instance is shared, so all three children write into one user data
			// object.
			SelectTemplate = new SelectTemplateViewModel(nameof(TaltaBex.RoyalRDSConnection), settings);
			OverrideDesktopSize = new OverrideDesktopSizeViewModel(settings);
			OverrideColorDepth = new OverrideRDPColorDepthViewModel(settings);
		}

		public string NavigationKey
		{
			get { return "RDPConnectionSettings"; }
		}

		/// <summary>
		/// Children save with writeToFile false so the settings are written at most once, after all
		/// of them are updated.
		/// </summary>
		public void SaveSettings(bool writeToFile = true)
		{
			SelectTemplate.SaveSettings(false);
			OverrideDesktopSize.SaveSettings(false);
			OverrideColorDepth.SaveSettings(false);
			if (writeToFile)
			{
				settings.Write();
			}
		}
	}
}
