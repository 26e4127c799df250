/*
 * Settings panel that shows and saves the boot-time measuring option and the interface language.
 * Picking a language stores its tag, switches the thread cultures and rebuilds the shared
 * localized strings. If the main page exists, it also rescans startup items and relabels its chart
 * and version text. SelectDefaultLanguage sets the combo box from a stored tag without running
 * that save-and-refresh path.
 */
namespace PCSpeedUpFree
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using PCSpeedUpFree.Resources;
	using PCSpeedUp.Misc;
	using PCSpeedUp.Database;
	using System.Threading;
	using System.Windows.Controls.Primitives;

	public partial class SettingsControl : UserControl
	{		
		public SettingsControl()
		{

			InitializeComponent();
			this.chbMeasureBoottime.IsChecked = ProgramSettings.IsMeasuringBoottime();
		}

		private void cbxLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// The item's Tag holds the culture name, such as "en-US", which is stored and
				// applied.
				string lang = ((ComboBoxItem)cbxLang.SelectedItem).Tag.ToString();
				DB.SetSettingValue("ForceLanguage", lang);
				SetNewCulture(lang);
				App.Language = lang;
				// MainPage may be null before the main window exists; only the culture and setting
				// change then.
				if (App.MainPage != null)
				{
					App.MainPage.startupManager.StartScanWorker();
					App.MainPage.historyStartupControl.RefreshPositionOfLabelAxisY(App.Language);
					App.MainPage.txtVersion.Text = StringLangs.Version.Replace("{0}", App.Version.Substring(0, 5));
				}
				Utils.logUserEvent("Settings.Language", lang);
			}
			catch (Exception ex)
			{
				Logger.Instance.LogAndReportException(ex);
			}
		}

		public void SetNewCulture(string culture)
		{
			try
			{
				System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);	   
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
				RefreshLanguages();
			}
			catch (System.Globalization.CultureNotFoundException)
			{
				System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				RefreshLanguages();
			}
		}

		/// <summary>
		/// Replacing the StringLangs instance on the shared resource makes bindings read strings in
		/// the new culture.
		/// </summary>
		static void RefreshLanguages()
		{
			((LocalizedStrings)Application.Current.Resources["LocalizedStrings"]).StringLangs = new StringLangs();
		}

		private void chbMeasureBoottime_Click(object sender, RoutedEventArgs e)
		{
			// Comparing IsChecked with true turns an unset (null) state into "False".
			Utils.logUserEvent("Settings.MeasureBoottime", (chbMeasureBoottime.IsChecked == true).ToString());
			DB.SetSettingValue("MeasureBoottime", (chbMeasureBoottime.IsChecked == true).ToString());
		}

		public void SelectDefaultLanguage(string forceLanguage)
		{
			try
			{
				int i = 0;
				// Detached so that setting SelectedIndex here does not re-save the language or
				// restart the scan.
				this.cbxLang.SelectionChanged -= new SelectionChangedEventHandler(this.cbxLang_SelectionChanged);
				foreach (ComboBoxItem item in this.cbxLang.Items)
				{
					// If no tag matches, the selection stays as it was; with several matches the
					// last one wins.
					if (item.Tag.ToString() == forceLanguage)
					{
						this.cbxLang.SelectedIndex = i;
					}
					i++;
				}
				this.cbxLang.SelectionChanged += new SelectionChangedEventHandler(this.cbxLang_SelectionChanged);
			}
			catch (Exception ex)
			{
				Logger.Instance.LogAndReportException(ex);
			}
		}
	}
}
