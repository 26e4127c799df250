// Stand-in for Silverlight 5's COM automation (System.Runtime.InteropServices.Automation, System.Windows.dll):
// CreateObject makes an instance of the class marked [ProgId(progId)] in the loaded assemblies or the app folder's DLLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace System.Runtime.InteropServices.Automation
{
    public static class AutomationFactory
    {
        private static readonly Dictionary<string, Type> found = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Always true here; in Silverlight it is true only for an out-of-browser application
        /// running with elevated trust on Windows.
        /// </summary>
        public static bool IsAvailable
        {
            get { return true; }
        }

        public static dynamic CreateObject(string progID)
        {
            Type type;
            lock (found)
            {
                if (!found.TryGetValue(progID, out type) && (type = Find(progID)) != null)
                    found[progID] = type;
            }
            if (type == null)
                throw new Exception("[ComAutomation_ProgIDNotRegistered]\r\nArguments: " + progID);
            return Activator.CreateInstance(type);
        }

        private static Type Find(string progID)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => InAssembly(a, progID)).FirstOrDefault(t => t != null);
            if (type != null)
                return type;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Assembly a;
                try
                {
                    if (loaded.Contains(AssemblyName.GetAssemblyName(file).Name))
                        continue;
                    a = Assembly.LoadFrom(file);
                }
                catch (Exception ex) when (ex is BadImageFormatException || ex is FileLoadException)
                {
                    continue;
                }
                type = InAssembly(a, progID);
                if (type != null)
                    return type;
            }
            return null;
        }

        private static Type InAssembly(Assembly a, string progID)
        {
            if (a.IsDynamic)
                return null;
            Type[] types;
            try
            {
                types = a.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return types.FirstOrDefault(t => t.IsClass && !t.IsAbstract
                && string.Equals(t.GetCustomAttribute<ProgIdAttribute>()?.Value, progID, StringComparison.OrdinalIgnoreCase));
        }
    }
}
