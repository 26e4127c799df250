/*
 * Samples processor, memory and network activity on a worker thread and publishes the readings as
 * bindable properties. The constructor records a processor-time baseline and the total memory
 * size, then starts a thread that loops once a second. Each pass computes the three readings and
 * writes them to the CPUPercent, RAMPercent and NetworkMbytes properties. Each property setter
 * raises PropertyChanged on the dispatcher thread. The processor and network readings are deltas
 * against the previous sample held in fields, so each pass depends on the state left by the one
 * before.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

using PCSpeedUp.Misc;
using System.Windows;

namespace PCSpeedUpFree
{
    public class CPUUsage : System.ComponentModel.INotifyPropertyChanged
    {
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            // Adds the handler lock-free: combine with the current list, then swap it in only if
            // no other thread changed the field meanwhile, retrying otherwise, so concurrent
            // subscriptions are not lost.
            add
            {
                System.ComponentModel.PropertyChangedEventHandler oldHandler;
                System.ComponentModel.PropertyChangedEventHandler assumed;
                oldHandler = this.propertyChangedHandler;
                do
                {
                    assumed = oldHandler;
                    System.ComponentModel.PropertyChangedEventHandler newHandler = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, newHandler, assumed);
                }
                while (oldHandler != assumed);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove, so a concurrent add or
            // remove cannot overwrite this change.
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler oldHandler;
                System.ComponentModel.PropertyChangedEventHandler assumed;
                oldHandler = this.propertyChangedHandler;
                do
                {
                    assumed = oldHandler;
                    System.ComponentModel.PropertyChangedEventHandler newHandler = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(assumed, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, newHandler, assumed);
                }
                while (oldHandler != assumed);
            }
        }

        /// <summary>
        /// Called from the sampling thread by each property setter; the event is raised through
        /// UiThread so bound UI elements are updated on the dispatcher thread.
        /// </summary>
        public void SendPropertyChanged(string propertyName)
        {
            if (this.propertyChangedHandler != null)
            {
                UiThreadDelegate onUiThreadDelegate = delegate()
                {
                    // The handler field is read again when the delegate runs, because subscribers
                    // may have changed between queuing and execution.
                    System.ComponentModel.PropertyChangedEventHandler handler = this.propertyChangedHandler;
                    if (handler != null)
                        handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                };
                this.UiThread(onUiThreadDelegate);
            }
        }

        /// <summary>
        /// Off the dispatcher thread the delegate is queued with BeginInvoke and the caller does
        /// not wait; on the dispatcher thread it runs immediately.
        /// </summary>
        protected void UiThread(UiThreadDelegate onUiThreadDelegate)
        {
            if (!System.Windows.Deployment.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(onUiThreadDelegate);
                return;
            }
            onUiThreadDelegate();
        }

        protected delegate void UiThreadDelegate();

        /// <summary>
        /// A public field; writing it directly skips the change notification that the CPUPercent
        /// setter sends.
        /// </summary>
        public float _CPUPercent;

        public float CPUPercent
        {
            get
            {
                return this._CPUPercent;
            }
            set
            {
                this._CPUPercent = value;
                this.SendPropertyChanged("CPUPercent");
            }
        }

        public float _RAMPercent;

        public float RAMPercent
        {
            get
            {
                return this._RAMPercent;
            }
            // When a value equal to the stored one arrives, 0.01 is added. Readings 42, 42, 42 are
            // stored as 42, 42.01, 42, so consecutive stored values differ.
            set
            {
                if (this._RAMPercent == value)
                {
                    this._RAMPercent = value + 0.01f;
                }
                else
                    this._RAMPercent = value;
                this.SendPropertyChanged("RAMPercent");
            }
        }

        public double _NetworkMbytes;
        /// <summary>
        /// Double.MaxValue stands for no previous sample; GetCurrentNetworkActivity replaces it on
        /// its first call.
        /// </summary>
        private double lastNetworkUsage = Double.MaxValue;

        public double NetworkMbytes
        {
            get
            {
                return this._NetworkMbytes;
            }
            set
            {
                this._NetworkMbytes = value;
                this.SendPropertyChanged("NetworkMbytes");
            }
        }

        public CPUUsage()
        {
            // The baseline and RAM size must be read before the thread starts, because the first
            // CPU sample is a delta from this baseline and RAM sampling returns 0 while RAMSize is
            // 0.
            ReadCPUBaseline();
            ReadRAMSize();

            // Set before Start so the loop condition is already true when the thread begins.
            this.CheckerUsages = true;

            System.Threading.Thread thrUsages = new System.Threading.Thread(GetCurrentUsages);
            thrUsages.Start();
        }

        public void GetCurrentUsages()
        {
            try
            {

                // An exception other than ThreadAbortException is logged and ends the loop, so
                // sampling stops for the lifetime of the object.
                while (this.CheckerUsages)
                {
                    this.CPUPercent = this.GetCurrentCPUActivity();
                    this.RAMPercent = this.GetCurrentRAMActivity();
                    this.NetworkMbytes = this.GetCurrentNetworkActivity();

                    System.Threading.Thread.Sleep(new TimeSpan(0, 0, 1));

                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        public static void GetSystemTimes(out TimeSpan idleTime, out TimeSpan kernelTime, out TimeSpan userTime)
        {
            long native_idleTime;
            long native_kernelTime;
            long native_userTime;
            // The raw longs are passed to the TimeSpan tick constructor, which reads them as
            // 100-nanosecond units.
            Utils.GetSystemTimes(out native_idleTime, out native_kernelTime, out native_userTime);

            idleTime = new TimeSpan(native_idleTime);
            kernelTime = new TimeSpan(native_kernelTime);
            userTime = new TimeSpan(native_userTime);
        }

        void ReadCPUBaseline()
        {
            try
            {
                // On failure the last-time fields stay zero, which makes GetCurrentCPUActivity
                // return 0 on every call.
                GetSystemTimes(out this.lastIdleTime, out this.lastKernelTime, out this.lastUserTime);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        void ReadRAMSize()
        {
            try
            {
                ulong totalPhysMem;
                ulong availPhysMem;
                if (Utils.GlobalMemoryStatusEx(out totalPhysMem, out availPhysMem))
                {
                    this.RAMSize = totalPhysMem;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        /// <summary>
        /// Unlike SendPropertyChanged, this raises the event synchronously on the calling thread.
        /// </summary>
        protected void NotifyPropertyChanged(string name)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public float GetCurrentCPUActivity()
        {
            // All-zero baselines mean no baseline could be read, so no delta is computed.
            if (lastIdleTime != TimeSpan.Zero || lastKernelTime != TimeSpan.Zero || lastUserTime != TimeSpan.Zero)
            {
                try
                {

                    TimeSpan currentIdleTime;
                    TimeSpan currentKernelTime;
                    TimeSpan currentUserTime;
                    GetSystemTimes(out currentIdleTime, out currentKernelTime, out currentUserTime);

                    TimeSpan idleTimeDiff = currentIdleTime - this.lastIdleTime;
                    TimeSpan kernelTimeDiff = currentKernelTime - this.lastKernelTime;
                    TimeSpan userTimeDiff = currentUserTime - this.lastUserTime;

                    // The baseline is replaced before the percentage is computed, so the next call
                    // measures only the interval since this one.
                    this.lastIdleTime = currentIdleTime;
                    this.lastKernelTime = currentKernelTime;
                    this.lastUserTime = currentUserTime;

                    TimeSpan totalTimeDiff = kernelTimeDiff + userTimeDiff;

                    if (totalTimeDiff.Ticks == 0)
                        return 0;

                    // Busy time is kernel plus user minus idle, as a share of kernel plus user,
                    // truncated to a whole number. Kernel 600, user 400 and idle 700 ticks give
                    // (1000 - 700) * 100 / 1000 = 30.
                    return (int)(((totalTimeDiff - idleTimeDiff).Ticks * 100) / totalTimeDiff.Ticks);

                }
                catch (System.Threading.ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    // The flag bit in App.CPUUsageStatus limits logging to the first failure of
                    // this kind instead of one entry per second.
                    if ((App.CPUUsageStatus & App.CPUUsageErrorStatus.GetCPUUsage) != App.CPUUsageErrorStatus.GetCPUUsage)
                    {
                        Logger.Instance.LogException(ex);
                        App.CPUUsageStatus |= App.CPUUsageErrorStatus.GetCPUUsage;
                    }
                }
            }

            return 0.0f;
        }

        private float GetCurrentRAMActivity()
        {
            if (this.RAMSize > 0)
            {
                try
                {
                    ulong totalPhysMem;
                    ulong availPhysMem;
                    if (Utils.GlobalMemoryStatusEx(out totalPhysMem, out availPhysMem))
                        return (this.RAMSize - availPhysMem) * 100 / this.RAMSize;
                }
                catch (System.Threading.ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    if ((App.CPUUsageStatus & App.CPUUsageErrorStatus.GetRAMUsage) != App.CPUUsageErrorStatus.GetRAMUsage)
                    {
                        Logger.Instance.LogException(ex);
                        App.CPUUsageStatus |= App.CPUUsageErrorStatus.GetRAMUsage;
                    }
                }
            }

            return 0.0f;
        }

        private double GetCurrentNetworkActivity()
        {
            double networkUsage = 0;
            try
            {
                ulong nowNetworkUsage = 0;
                // If the call fails or throws, networkUsage stays 0 and is still stored below as
                // the new previous value.
                if (Utils.GetNetworkUsage(out nowNetworkUsage))
                    networkUsage = nowNetworkUsage;
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                if ((App.CPUUsageStatus & App.CPUUsageErrorStatus.GetNetworkStatus) != App.CPUUsageErrorStatus.GetNetworkStatus)
                {
                    Logger.Instance.LogException(ex);
                    App.CPUUsageStatus |= App.CPUUsageErrorStatus.GetNetworkStatus;
                }
            }

            double megabits;
            // Double.MaxValue marks that no earlier sample exists, so the first call publishes 0
            // instead of a difference and keeps the counter as the baseline.
            if (this.lastNetworkUsage == Double.MaxValue)
            {
                megabits = 0;
                this.lastNetworkUsage = networkUsage;
            }
            else
            {
                // The counter difference is multiplied by 8 and divided by 1024 twice. A
                // difference of 2,621,440 gives 20,971,520 / 1,048,576 = 20.
                megabits = (networkUsage - this.lastNetworkUsage) * 8 / 1024 / 1024;
                this.lastNetworkUsage = networkUsage;
            }

            // Readings above 100 are capped at 100; smaller values, including negative ones, pass
            // through unchanged.
            if (megabits > 100)
                return 100;

            return megabits;
        }

        /// <summary>
        /// Loop flag for GetCurrentUsages; the thread keeps sampling while it is true.
        /// </summary>
        private bool CheckerUsages;
        private DispatcherTimer timer;

        /// <summary>
        /// Cumulative times from the previous sample; each CPU reading is the difference from these
        /// values.
        /// </summary>
        private TimeSpan lastIdleTime;
        private TimeSpan lastKernelTime;
        private TimeSpan lastUserTime;
        /// <summary>
        /// Total physical memory read once at construction; zero when that read failed.
        /// </summary>
        private ulong RAMSize;
    }
}
