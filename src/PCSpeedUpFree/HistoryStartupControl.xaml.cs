/*
 * Shows a scrollable chart of past Windows boot durations and lets the user zoom it to preset
 * ranges. The constructor calls LoadData, which combines boot records from the database with older
 * records parsed from a stored setting into App.CoordinateData. The constructor then calls
 * LoadChart only when there are more than 20 records. LoadChart derives the data's time span, uses
 * it to hide or show range buttons, and hands the data and an initial range to the chart. The
 * range buttons feed ChangePresetRange, which animates the chart range through the
 * AnimationProgress dependency property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ComponentArt.Silverlight.DataVisualization.Charting;
using ComponentArt.Silverlight.DataVisualization.Utils;
using PCSpeedUp.Database;
using PCSpeedUp.Misc;


namespace PCSpeedUpFree
{
  public partial class HistoryStartupControl : UserControl
  {
    /// <summary>
    /// Set by LoadChart from the span between the first and last boot, truncated to whole 365-day
    /// years and 30-day months; Days keeps the fractional span.
    /// </summary>
    public int Years = 0, Months = 0;
    public double Days = 0;

    public class WindowsBoottime
    {
      public DateTime TimeCreated { get; set; }
      public double BootTime { get; set; }
      public int UserLogonWaitDuration { get; set; }
    }

    /// <summary>
    /// Current x-axis range handed to the chart by DrawScrollableChart.
    /// </summary>
    DateTime xStart, xEnd;
    List<WindowsBoottime> dataSource;
    /// <summary>
    /// Earliest and latest TimeCreated in the loaded data, used as anchors for the preset ranges.
    /// </summary>
    DateTime dataStart;
    DateTime dataEnd;
    bool _isInitialized;
    ObservableCollection<WindowsBoottime> listOfBoots;
    public HistoryStartupControl()
    {
      try
      {
        InitializeComponent();
        listOfBoots = new ObservableCollection<WindowsBoottime>();
        App.CoordinateData = LoadData();
        if (App.CoordinateData.Count > 20)  // we need at least 20 startups for display
        {
          LoadChart();
        }
        RefreshPositionOfLabelAxisY(App.Language);
      }
      catch (Exception ex)
      {
        Logger.Instance.LogAndReportException(ex);
      }
    }
    /// <summary>
    /// Languages not listed here keep the label's existing margin.
    /// </summary>
    public void RefreshPositionOfLabelAxisY(string forceLanguage)
    {
      switch (forceLanguage)
      {
        case "pl":
          txtLabelAxisY.Margin = new Thickness(-42, 0, 0, 0);
          break;
        case "de":
          txtLabelAxisY.Margin = new Thickness(-43, 0, 0, 0);
          break;
        case "cs":
          txtLabelAxisY.Margin = new Thickness(-65, 0, 0, 0);
          break;
        case "es":
          txtLabelAxisY.Margin = new Thickness(-65, 0, 0, 0);
          break;
        case "en":
          txtLabelAxisY.Margin = new Thickness(-52, 0, 0, 0);
          break;
        case "tr":
          txtLabelAxisY.Margin = new Thickness(-40, 0, 0, 0);
          break;
        case "fr":
          txtLabelAxisY.Margin = new Thickness(-55, 0, 0, 0);
          break;
        case "ru":
          txtLabelAxisY.Margin = new Thickness(-50, 0, 0, 0);
          break;
        case "pt":
          txtLabelAxisY.Margin = new Thickness(-66, 0, 0, 0);
          break;
      }
    }

    public void LoadChart()
    {
      try
      {
        dataSource = App.CoordinateData;
        if (App.CoordinateData.Count > 0)
        {
          dataStart = App.CoordinateData.Min(x => x.TimeCreated);
          dataEnd = App.CoordinateData.Max(x => x.TimeCreated);

          // Example: a 400-day span gives Years 1 and Months 13, so the Year button stays and Max
          // is shown. A 45-day span gives Years 0 and Months 1, so only the Year button is hidden.
          double spanDays = (dataEnd - dataStart).TotalDays;
          Years = (int)(spanDays / 365);
          Months = (int)(spanDays / 30);
          Days = spanDays;
          // One hour of padding on each side keeps the first and last points inside the visible
          // range.
          xStart = dataStart.AddHours(-1);
          xEnd = dataEnd.AddHours(1);

          if (Years < 1)
          {
            btnYear.Visibility = System.Windows.Visibility.Collapsed;
            if (Months > 1)
            {
              btnMax.Visibility = Visibility.Visible;
            }
            else if (Days < 7)
            {
              btnMonth.Visibility = Visibility.Collapsed;
              if (Days >= 0 && Days <= 1)
              {
                btnMonth.Visibility = System.Windows.Visibility.Collapsed;
                btnMax.Visibility = System.Windows.Visibility.Collapsed;
              }
            }
          }
          else if (Years == 1)
          {
            btnMax.Visibility = System.Windows.Visibility.Collapsed;
            if (Months > 12)
            {
              btnMax.Visibility = System.Windows.Visibility.Visible;
            }
          }
          DrawScrollableChart();
          // Set only after a chart has been drawn, so KeepTheRangeAndDrawScrollableChart does
          // nothing before that.
          _isInitialized = true;
        }

        else
        {
          stcHeaderGraphPanel.Visibility = System.Windows.Visibility.Collapsed;
          txtNoData.Visibility = System.Windows.Visibility.Visible;
        }
      }

      catch (Exception ex)
      {
        Logger.Instance.LogAndReportException(ex);
      }
    }

    /// <summary>
    /// Assigns App.CoordinateData as a side effect as well as returning it.
    /// </summary>
    public List<WindowsBoottime> LoadData()
    {

      listOfBoots = new ObservableCollection<WindowsBoottime>();
      try
      {
        string historyBootTimes = DB.GetSettingValue("WindowsBoottimes");
        if (!String.IsNullOrEmpty(historyBootTimes))
        {
          // The setting holds records separated by "<|>". Each record is
          // "fileTime|bootMilliseconds|logonWait", and records that do not have exactly three
          // fields are skipped.
          string[] boots = historyBootTimes.Split(new string[] { "<|>" }, StringSplitOptions.RemoveEmptyEntries);
          foreach (string boot in boots)
          {
            try
            {
              string[] fields = boot.Split('|');
              if (fields.Length == 3)
              {
                WindowsBoottime entry = new WindowsBoottime();
                long fileTime;
                // Fields that fail to parse get sentinel values (MinValue or -1) instead of
                // dropping the record.
                if (long.TryParse(fields[0], out fileTime))
                  entry.TimeCreated = DateTime.FromFileTime(fileTime);
                else
                  entry.TimeCreated = DateTime.MinValue;
                int bootMilliseconds;
                if (int.TryParse(fields[1], out bootMilliseconds))
                  entry.BootTime = bootMilliseconds / 1000.0;
                else
                  entry.BootTime = -1;
                int logonWait;
                if (int.TryParse(fields[2], out logonWait))
                  entry.UserLogonWaitDuration = logonWait;
                else
                  entry.UserLogonWaitDuration = -1;
                listOfBoots.Add(entry);
              }
            }
            catch (Exception ex)
            {
              // A failure in one record is logged and the loop moves on to the next record.
              Logger.Instance.LogException(ex);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.Instance.LogAndReportException(ex);
      }
      // Database records replace whatever App.CoordinateData held, and stored records are only
      // appended afterwards.
      App.CoordinateData = DB.GetLastBootDetails(-1);
      // With no database records, the cutoff is now, so every stored record dated before today can
      // be added.
      DateTime minStartupEvent = App.CoordinateData.Count > 0 ? App.CoordinateData.Min(x => x.TimeCreated) : DateTime.Now;
      if (listOfBoots.Count > 0)
      {
        for (int i = 0; i < listOfBoots.Count; i++)
        {
          // Only stored boots dated before the midnight of the earliest database event are added,
          // so the two sources do not overlap by day. Boots of 900 seconds or more are dropped.
          // Appended entries do not copy UserLogonWaitDuration.
          if (minStartupEvent.Date > listOfBoots[i].TimeCreated && listOfBoots[i].BootTime < 900)
          {
            App.CoordinateData.Add(new WindowsBoottime() { TimeCreated = listOfBoots[i].TimeCreated, BootTime = listOfBoots[i].BootTime });
          }
        }
      }
      return App.CoordinateData;
    }

    private void DrawScrollableChart()
    {
      try
      {
        // The chart's y axis is looked up by the name "YAxis".
        if (MyChart != null)
        {
          MyChart.XRangeStart = xStart;
          MyChart.XRangeEnd = xEnd;
          MyChart.Axes["YAxis"].UseReferenceValue = true;
          MyChart.DataSource = dataSource;
        }
      }
      catch (Exception ex)
      {
        Logger.Instance.LogAndReportException(ex);
      }
    }

    private void KeepTheRangeAndDrawScrollableChart()
    {
      try
      {
        if (_isInitialized)
        {
          // Reads the range the chart is actually showing, so a redraw keeps the user's current
          // view instead of resetting it.
          xStart = (DateTime)MyChart.ActualXRangeStart;
          xEnd = (DateTime)MyChart.ActualXRangeEnd;
          DrawScrollableChart();
        }
      }
      catch (Exception ex)
      {
        Logger.Instance.LogAndReportException(ex);
      }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      DateTime endDate = dataEnd;
      DateTime startDate;
      // Each preset button's Tag selects a range ending near the last boot, plus some padding
      // after it.
      string tag = (string)(sender as Button).Tag;
      Utils.logUserEvent("StartupHistory.Button", tag);
      if (tag == "1W")
      {
        // Example: if dataEnd is 10 March 12:00, the week view runs from 3 March 12:00 to 12 March
        // 12:00.
        startDate = dataEnd.AddDays(-7);
        endDate = endDate.AddHours(48);
      }
      else if (tag == "1M")
      {
        startDate = dataEnd.AddMonths(-1);
        endDate = endDate.AddDays(8);
      }
      else if (tag == "1Y")
      {
        startDate = dataEnd.AddMonths(-12);
        endDate = endDate.AddMonths(2);
      }
      else if (tag == "MAX")
      {
        startDate = dataStart;
        endDate = endDate.AddHours(2);
      }
      else
      {

        // Any other tag shows the last 24 hours. If the data spans less than a day, it shows all
        // of it with half an hour of padding on each side.
        if (Days >= 1)
        {
          startDate = endDate.AddHours(-24);
          endDate = endDate.AddHours(6);
        }
        else
        {
          startDate = dataStart.AddHours(-0.5);
          endDate = endDate.AddHours(0.5);
        }
      }
      ChangePresetRange(startDate, endDate);
    }

    private void ChangePresetRange(DateTime start, DateTime end)
    {
      bool animate = true;
      if (!animate)
      {
        MyChart.XRangeStart = start;
        MyChart.XRangeEnd = end;
        KeepTheRangeAndDrawScrollableChart();
        return;
      }

      // The current visible range is the animation's start point, so each zoom begins from
      // wherever the user has scrolled.
      startInitial = (DateTime)MyChart.ActualXRangeStart;
      endInitial = (DateTime)MyChart.ActualXRangeEnd;
      startFinal = start;
      endFinal = end;

      // The animator is configured to move AnimationProgress from 0 to 1 over two seconds. Each
      // change reaches HandleAnimationProgress through OnAnimationProgressChanged.
      animator = new DoubleAnimator() { TargetObject = this, TargetProperty = "AnimationProgress", From = 0d, To = 1d };
      animator.Animate(TimeSpan.FromSeconds(2));
    }

    DateTime startInitial, startFinal;
    DateTime endInitial, endFinal;
    DoubleAnimator animator;

    public double AnimationProgress
    {
      get { return (double)base.GetValue(AnimationProgressProperty); }
      set { base.SetValue(AnimationProgressProperty, value); }
    }

    /// <summary>
    /// Registered as a dependency property so the animator can drive it by name. The change
    /// callback turns each new value into a chart range.
    /// </summary>
    public static readonly DependencyProperty AnimationProgressProperty =
        DependencyProperty.Register("AnimationProgress",
          typeof(double),
          typeof(HistoryStartupControl),
          new PropertyMetadata(OnAnimationProgressChanged));

    private static void OnAnimationProgressChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      HistoryStartupControl control = (HistoryStartupControl)o;


      control.HandleAnimationProgress((double)e.NewValue);
    }

    public void HandleAnimationProgress(double progress)
    {
      // Interpolates linearly in hours. Example: moving the start from 10 Jan to 20 Jan (240 h) at
      // progress 0.5 gives 15 Jan.
      DateTime newStart = startInitial.AddHours(progress * (startFinal - startInitial).TotalHours);
      DateTime newEnd = endInitial.AddHours(progress * (endFinal - endInitial).TotalHours);
      MyChart.XRangeStart = newStart;
      MyChart.XRangeEnd = newEnd;
    }
  }
}
