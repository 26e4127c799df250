// The service reference's *CompletedEventArgs (absent from the repo): Result is results[0] of the call, as in LogError/logError.cs.
using System;
using System.ComponentModel;

namespace PCSpeedUpFree.LogStartupApplicationsServices
{
    /// <summary>
    /// Shared base for the completion arguments below; each subclass only fixes T and forwards its
    /// four constructor arguments unchanged.
    /// </summary>
    public class ServiceCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The whole result array is kept, but Result reads only its first element.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Exception, cancellation and user state go to AsyncCompletedEventArgs, which Error,
        /// Cancelled and UserState report.
        /// </summary>
        public ServiceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public T Result
        {
            get
            {
                // When Error is set this throws a TargetInvocationException that wraps it, and
                // when Cancelled is true an InvalidOperationException, so a failed or cancelled
                // call never yields a Result.
                this.RaiseExceptionIfNecessary();
                // This is an unboxing cast for bool and int: the element must be exactly that
                // type, so a boxed long under T int throws InvalidCastException, and a null
                // element throws NullReferenceException.
                return (T)this.results[0];
            }
        }
    }

    /// <summary>
    /// The logging calls here and on later lines carry a bool; the lookups carry arrays of the data
    /// classes.
    /// </summary>
    public class logStartupAppsServicesToDBCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logStartupAppsServicesToDBCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class logStartupAppsServicesToDB2CompletedEventArgs : ServiceCompletedEventArgs<StartupAppResult[]> { public logStartupAppsServicesToDB2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class logStartupAppsServicesActionsCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logStartupAppsServicesActionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class GetStartupAppsActionInfosCompletedEventArgs : ServiceCompletedEventArgs<StartupAppActionInfo[]> { public GetStartupAppsActionInfosCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class GetStartupAppsActionDetailsCompletedEventArgs : ServiceCompletedEventArgs<StartupAppActionDetail[]> { public GetStartupAppsActionDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class logBackgroundAppsToDBCompletedEventArgs : ServiceCompletedEventArgs<BackgroundAppResult[]> { public logBackgroundAppsToDBCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class logBackgroundAppsActionsCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logBackgroundAppsActionsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class GetBackgroundAppsActionInfosCompletedEventArgs : ServiceCompletedEventArgs<BackgroundAppActionInfo[]> { public GetBackgroundAppsActionInfosCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class logPCInfoCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logPCInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    /// <summary>
    /// The only operation whose result is an int.
    /// </summary>
    public class logDriveInfosCompletedEventArgs : ServiceCompletedEventArgs<int> { public logDriveInfosCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
    public class logBoottimeInfosCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logBoottimeInfosCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { } }
}
