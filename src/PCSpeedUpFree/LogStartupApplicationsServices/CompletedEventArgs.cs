// The service reference's *CompletedEventArgs (absent from the repo): Result is results[0] of the call, as in LogError/logError.cs.
using System;
using System.ComponentModel;

namespace PCSpeedUpFree.LogStartupApplicationsServices
{
    public class ServiceCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        private object[] results;

        public ServiceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public T Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (T)this.results[0];
            }
        }
    }

    public class logStartupAppsServicesToDBCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logStartupAppsServicesToDBCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class logStartupAppsServicesToDB2CompletedEventArgs : ServiceCompletedEventArgs<StartupAppResult[]> { public logStartupAppsServicesToDB2CompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class logStartupAppsServicesActionsCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logStartupAppsServicesActionsCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class GetStartupAppsActionInfosCompletedEventArgs : ServiceCompletedEventArgs<StartupAppActionInfo[]> { public GetStartupAppsActionInfosCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class GetStartupAppsActionDetailsCompletedEventArgs : ServiceCompletedEventArgs<StartupAppActionDetail[]> { public GetStartupAppsActionDetailsCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class logBackgroundAppsToDBCompletedEventArgs : ServiceCompletedEventArgs<BackgroundAppResult[]> { public logBackgroundAppsToDBCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class logBackgroundAppsActionsCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logBackgroundAppsActionsCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class GetBackgroundAppsActionInfosCompletedEventArgs : ServiceCompletedEventArgs<BackgroundAppActionInfo[]> { public GetBackgroundAppsActionInfosCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class logPCInfoCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logPCInfoCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class logDriveInfosCompletedEventArgs : ServiceCompletedEventArgs<int> { public logDriveInfosCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
    public class logBoottimeInfosCompletedEventArgs : ServiceCompletedEventArgs<bool> { public logBoottimeInfosCompletedEventArgs(object[] r, Exception e, bool c, object u) : base(r, e, c, u) { } }
}
