/*
 * Asks the service proxy for the machine's MAC addresses as one comma-separated string. The
 * response holds an int32 status at offset 0, where 1 means success, an int32 byte length at
 * offset 4, and UTF-16 text from offset 8. Any failure is logged and reported through Logger, and
 * the method then returns an empty string.
 */
using System;

namespace PCSpeedUp.Misc
{
    public class NetworkInterfaceHelper
    {
        public static string GetAllMACAddresses()
        {
            string macAddresses = "";

            try
            {
                byte[] response = null;
                // Method=NetworkHelper.GetAllMACAddresses
                if (!PCSpeedUpSvcProxy.Instance.Execute(
                     "NetworkHelper.GetAllMACAddresses", out response))
                {
                    throw new Exception("ERROR: NetworkHelper.GetAllMACAddresses(): Execute()");
                }

                int retValue = BitConverter.ToInt32(response, 0);
                if (retValue != 1)
                {
                    throw new Exception("ERROR: NetworkHelper.GetAllMACAddresses: RetVal=" + retValue);
                }

                int macLength = BitConverter.ToInt32(response, 4);
                // macLength counts bytes, not characters, and trailing commas are cut, so "A,B,"
                // becomes "A,B".
                macAddresses = System.Text.Encoding.Unicode.GetString(response, 8, macLength).TrimEnd(new char[] { ',' });
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }

            return macAddresses;
        }
    }
}
