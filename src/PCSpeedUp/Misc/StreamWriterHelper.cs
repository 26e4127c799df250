/*
 * Imitates a StreamWriter by passing each call, together with the file path, to
 * COMHelper.SysUtils; the path is the only state kept between calls. The constructor opens the
 * file, writes and flushes act on it, and Close ends it. Each method returns SysUtils' integer, or
 * 0 for null input.
 */
using System.Runtime.InteropServices.Automation;

namespace PCSpeedUp.Misc
{
    public class StreamWriterHelper
    {
        private string filePath = string.Empty;

        public StreamWriterHelper(string filePath, bool append)
        {
            this.filePath = filePath;

            int result = COMHelper.SysUtils.FileOpen(filePath, append);
        }

        public int WriteLine(object line)
        {
            int result = 0;
            if (line != null)
            {
                // Ends the text with a bare line feed, not Environment.NewLine.
                result = COMHelper.SysUtils.FileWriteLine(filePath, $"{line.ToString()}\n");
            }
            return result;
        }

        public int WriteLine()
        {
            return COMHelper.SysUtils.FileWriteLine(filePath, $"\n");
        }

        public int Write(object value)
        {
            int result = 0;
            if (value != null)
            {
                // Uses the same call as WriteLine but adds no line feed.
                result = COMHelper.SysUtils.FileWriteLine(filePath, value.ToString());
            }
            return result;
        }

        public int Flush()
        {
            return COMHelper.SysUtils.FileFlush(filePath);
        }

        public int Close()
        {
            return COMHelper.SysUtils.FileClose(filePath);
        }

    }
}
