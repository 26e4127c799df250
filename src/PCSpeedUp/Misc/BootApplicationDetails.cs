/*
 * Models startup programs: BootApplicationDetails holds one process's measurements from one boot,
 * and BootApplicationSummary holds a program's averaged figures plus its run, pause or delay
 * action. Action drives every visual property: RunState, PauseState, DelayState, ActionBrush and
 * ActionString are recomputed from Action on each read, so their setters mostly just raise change
 * events. Setting Action notifies only Action, so callers use Refresh to make bindings re-read the
 * text and colour. StartupTime adds the program's own loading time to its children's, and
 * StartupTimeString shows the result only when the shared BootDataExist flag is set.
 */
using System;
using PCSpeedUp.Misc;
using PCSpeedUp.Database;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace PCSpeedUp.Misc
{
    public class BootApplicationDetails
    {
        public long ID { get; set; }
        public long IDBoot { get; set; }
        public int ProcessId { get; set; }
        public int ParentProcessId { get; set; }
        public string Name { get; set; }
        public string CommandLine { get; set; }
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// These are nullable, so an unmeasured figure stays null instead of reading as zero.
        /// </summary>
        public double? LoadTime { get; set; }
        public double? TotalProcessorTime { get; set; }
        public double? TotalTransferCount { get; set; }
        public double? PeakVirtualMemory { get; set; }
        
        /// <summary>
        /// ID and IDBoot start at -1 until they are assigned.
        /// </summary>
        public BootApplicationDetails()
        {
            this.ID = -1;
            this.IDBoot = -1;
        }
    }

    public class BootApplicationSummary : INotifyPropertyChanged
    {
        /// <summary>
        /// The flag is static, so one value covers every summary; while it is false,
        /// StartupTimeString shows ??? for all of them.
        /// </summary>
        public static bool BootDataExist = false;

        public long ID { get; set; }
        public long IDApplication { get; set; }

        public string FilePath { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Value { get; set; }
        public string Type { get; set; }
        public ActionType DefaultAction { get; set; }

        public bool UseDefaultAction { get; set; }
        /// <summary>
        /// Action starts at Null, which the visual getters treat like Running: the run icon is
        /// visible and the brush is green.
        /// </summary>
        private ActionType _action = ActionType.Null;
        public ActionType Action
        {
            get { return _action; }
            set
            {
                // Only a real change raises the event, so assigning the same action twice sends no
                // notification.
                if (value != _action)
                {
                    _action = value;
                    SendPropertyChanged("Action");
                }
            }
        }
        public string Description { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
        public string Hints { get; set; }
        public string Note { get; set; }

        public double AverageLoadingTime { get; set; }
        public double AverageTotalProcessorTime { get; set; }
        public double AverageTotalTransferCount { get; set; }
        public double AveragePeakVirtualMemory { get; set; }

        public double AverageLoadingTimeChildren { get; set; }
        public double AverageTotalProcessorTimeChildren { get; set; }
        public double AverageTotalTransferCountChildren { get; set; }
        public double AveragePeakVirtualMemoryChildren { get; set; }
        
        /// <summary>
        /// These are the backing fields for the visual properties. The getters overwrite them from
        /// Action on every read, so a value set from outside lasts only until the next get.
        /// </summary>
        public Visibility runState;
        public Visibility pauseState;
        public Visibility delayState;
        public SolidColorBrush actionBrush;
        /// <summary>
        /// The field starts as the Run text, so an Action of Null shows Run, because the default
        /// branch of ActionString leaves this field untouched.
        /// </summary>
        private string actionString = PCSpeedUpFree.Resources.StringLangs.Run;
        public Visibility RunState
        {
            get
            {
                // Visible for Running and for any other value such as Null; collapsed for Delayed
                // and Paused.
                switch (Action)
                {
                    case ActionType.Running:
                        runState = Visibility.Visible;
                        break;
                    case ActionType.Delayed:
                        runState = Visibility.Collapsed;
                        break;
                    case ActionType.Paused:
                        runState = Visibility.Collapsed;
                        break;
                    default:
                        runState = Visibility.Visible;
                        break;
                }
                return runState;
            }
            set
            {
                if (value != runState)
                {
                    runState = value;
                    SendPropertyChanged("RunState");
                }
            }
        }
        public Visibility PauseState
        {
            get
            {
                switch (Action)
                {
                    case ActionType.Running:
                        pauseState = Visibility.Collapsed;
                        break;
                    case ActionType.Delayed:
                        pauseState = Visibility.Collapsed;
                        break;
                    case ActionType.Paused:
                        pauseState = Visibility.Visible;
                        break;
                    default:
                        pauseState = Visibility.Collapsed;
                        break;
                }
                return pauseState;
            }
            set
            {
                if (value != pauseState)
                {
                    pauseState = value;
                    SendPropertyChanged("PauseState");
                }
            }
        }
        public Visibility DelayState
        {
            get
            {
                switch (Action)
                {
                    case ActionType.Running:
                        delayState = Visibility.Collapsed;
                        break;
                    case ActionType.Delayed:
                        delayState = Visibility.Visible;
                        break;
                    case ActionType.Paused:
                        delayState = Visibility.Collapsed;
                        break;
                    default:
                        delayState = Visibility.Collapsed;
                        break;
                }
                return delayState;
            }
            set
            {
                if (value != delayState)
                {
                    delayState = value;
                    SendPropertyChanged("DelayState");
                }
            }
        }
        public SolidColorBrush ActionBrush
        {
            get
            {
                // Green for Running and Null, yellow for Delayed and red for Paused; a new brush
                // is built on every read.
                switch (Action)
                {
                    case ActionType.Running:
                        actionBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
                        break;
                    case ActionType.Delayed:
                        actionBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 0));
                        break;
                    case ActionType.Paused:
                        actionBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                        break;
                    default:
                        actionBrush = new SolidColorBrush(Color.FromArgb(255, 0, 255, 0));
                        break;
                }
                return actionBrush;
            }
            set
            {
                if (value != actionBrush)
                {
                    actionBrush = value;
                    SendPropertyChanged("ActionBrush");
                }
            }
        }
        public string ActionString
        {
            get
            {
                // Besides choosing the text, this getter sets the three state properties, which
                // raise their own change events only when the stored field differs.
                switch (Action)
                {
                    case ActionType.Running:
                        actionString = PCSpeedUpFree.Resources.StringLangs.Run;
                        RunState = Visibility.Visible;
                        DelayState = Visibility.Collapsed;
                        PauseState = Visibility.Collapsed;
                        break;
                    case ActionType.Paused:
                        actionString = PCSpeedUpFree.Resources.StringLangs.Pause;
                        RunState = Visibility.Collapsed;
                        DelayState = Visibility.Collapsed;
                        PauseState = Visibility.Visible;
                        break;
                    case ActionType.Delayed:
                        actionString = PCSpeedUpFree.Resources.StringLangs.Delay;
                        RunState = Visibility.Collapsed;
                        DelayState = Visibility.Visible;
                        PauseState = Visibility.Collapsed;
                        break;
                    // Null keeps whatever text was stored last, which starts as Run.
                    default:
                        break;
                }
                return actionString;
            }
            set
            {
                if (value != actionString)
                {
                    actionString = value;
                    SendPropertyChanged("ActionString");
                }
            }
        }

        /// <summary>
        /// Call this after changing Action so that bindings to the text and brush read them again;
        /// reading ActionString in turn updates the three state properties.
        /// </summary>
        public void Refresh()
        {
            SendPropertyChanged("ActionString");
            SendPropertyChanged("ActionBrush");
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void SendPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// A value of -1 marks a missing average: a missing own time gives -1, and a missing
        /// children time is simply left out. For example, own 2.5 and children 1.25 give 3.75,
        /// while own 2.5 and children -1 give 2.5.
        /// </summary>
        public double StartupTime
        {
            get
            {
                if (this.AverageLoadingTime == -1)
                    return -1;
                double time = this.AverageLoadingTime;
                if (this.AverageLoadingTimeChildren != -1)
                    time += this.AverageLoadingTimeChildren;
                return time;
            }
        }
        public string StartupTimeString
        {
            get
            {
                // Formats with up to two decimals and an s suffix, so 3.75 shows as 3.75 s, 3
                // shows as 3 s, and -1 shows as -1 s.
                if (BootDataExist)
                    return StartupTime.ToString("0.## s");
                else
                    return "???";
            }
        }

        /// <summary>
        /// Null, at -1, is the starting value of Action and falls into the default branches of the
        /// visual getters.
        /// </summary>
        public enum ActionType
        {
            Null = -1,
            Running = 0,
            Paused = 1,
            Delayed = 2
        }
        public bool IsSelected { get; set; }
        public string Status { get; set; }
    }
}
