/*
 * Carries a download's outcome: either the saved file path, or the exception that ended it.
 * Success tells which field is set.
 */
using System;

namespace Dalvaren.MobileApp.Common.Download
{
    public class DownloadEventArgs
    {
        public Exception Exception;

        public string FilePath;

        public bool Success;

        public DownloadEventArgs(string filePath)
        {
            FilePath = filePath;
            Success = true;
        }

        public DownloadEventArgs(Exception exception)
        {
            Exception = exception;
            Success = false;
        }
    }
}
