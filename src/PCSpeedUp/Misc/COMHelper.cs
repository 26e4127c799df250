/*
 * Lazily creates and caches two COM automation objects, one named for registry access and one for
 * system utilities, through AutomationFactory. Each property creates its object on first use when
 * automation is available and checks it with IsActive. On any failure it logs and reports the
 * exception and returns null, so a later access tries again.
 */
using System;
using System.Runtime.InteropServices.Automation;

namespace PCSpeedUp.Misc
{
    public class COMHelper : IDisposable
    {
        /// <summary>
        /// ThreadStatic gives each thread its own cached instance, so an object created on one
        /// thread is not seen from another.
        /// </summary>
        [ThreadStatic]
        static dynamic sysUtils;

        [ThreadStatic]
        static dynamic registryHelper;

        private COMHelper()
        {
        }

        public static dynamic Registry
        {
            get
            {
                if (registryHelper == null && AutomationFactory.IsAvailable)
                {
                    try
                    {
                        registryHelper = AutomationFactory.CreateObject("PCSU.Registry");
                        // An object that reports inactive is cleared before the throw, so the
                        // cache stays null and the next access retries creation.
                        if (!registryHelper.IsActive())
                        {
                            registryHelper = null;
                            throw new Exception("ERROR: PCSUHelper.Registry.IsActive returned FALSE");
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException(e);
                    }
                }
                // Null when automation is unavailable or creation failed.
                return registryHelper;
            }
        }

        public static dynamic SysUtils
        {
            get
            {
                if (sysUtils == null && AutomationFactory.IsAvailable)
                {
                    try
                    {
                        sysUtils = AutomationFactory.CreateObject("PCSU.SysUtils");
                        if (!sysUtils.IsActive())
                        {
                            sysUtils = null;
                            throw new Exception("ERROR: PCSUHelper.SysUtils.IsActive returned FALSE");
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.LogAndReportException(e);
                    }
                }
                return sysUtils;
            }
        }
        void IDisposable.Dispose()
        {
            sysUtils.Dispose();
            registryHelper.Dispose();
        }
    }
}
