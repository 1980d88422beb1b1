using System;
using System.IO;
using System.Net.Http;
using Xamarin.Essentials;
using Dalvaren.Shared.Auth;

namespace Dalvaren.MobileApp.Common.Download
{
    /// <summary>
    /// Cross platform file downloader. Downloads files from a URL and ensures it has a unique name.
    /// Downloaded files are placed inside the cache folder inside a folder named using the package name of the app.
    /// </summary>
    public class Downloader
    {
        /// <summary>
        /// Raised exactly once per Download call, with either a file path or the exception.
        /// </summary>
        public event EventHandler<DownloadEventArgs> OnDownloaded;

        public int AccountID { get; set; }

        private string _addGVExportKey(string url)
        {
            if (url.IndexOf('?') == -1)
            {
                url += "?";
            }

            // The key is built from AccountID, so AccountID must be set before downloading
            // exports.
            return url + "&key=" + ExportKey.Create(AccountID);
        }

        private bool _isGVExport(string url)
        {
            return url.IndexOf("user/export.ashx") > -1;
        }

        private void _triggerError(Exception ex)
        {
            OnDownloaded?.Invoke(this, new DownloadEventArgs(ex));
        }

        private void _triggerSuccess(string filePath)
        {
            OnDownloaded?.Invoke(this, new DownloadEventArgs(filePath));
        }

        /// <summary>
        /// Starts downloading the file specified in the URL. 
        /// The OnDownloaded event will be raised when the file has been downloaded or the download failed.
        /// </summary>
        /// <param name="url">File URL</param>
        /// <param name="fileName">File name</param>
        public async void Download(string url, string fileName)
        {
            try
            {
                string targetDir = Path.Combine(FileSystem.CacheDirectory, AppInfo.PackageName, "Downloads");

                if (String.IsNullOrWhiteSpace(fileName))
                {
                    // Falls back to the last URL segment; any query string stays part of the name.
                    fileName = Path.GetFileName(url);
                }

                if (String.IsNullOrWhiteSpace(fileName))
                {
                    throw new ArgumentException("No valid file name found. (URL: \"" + url + "\", FileName: \"" + fileName + ")\"");
                }

                // Ensure the directory exists to avoid exceptions later.
                Directory.CreateDirectory(targetDir);

                string targetFile = Path.Combine(targetDir, fileName);

                // filenameNoExtension
                string fileNameNoExtension = Path.GetFileNameWithoutExtension(fileName);

                // .jpg/.jpeg/.png
                string fileExtension = Path.GetExtension(fileName);

                using (HttpClient client = new HttpClient())
                {
                    // Appending the GV Export key for security reasons...
                    if (_isGVExport(url))
                    {
                        // Applied after the file name has been derived, so the key never ends up
                        // in the saved name.
                        url = _addGVExportKey(url);
                    }

                    using (var stream = await client.GetStreamAsync(new Uri(url)))
                    {
                        // Ensure the filename is unique (original filename (2).jpg) to avoid overwriting existing files.
                        int attempt = 0;
                        // Example: "photo.jpg" exists, so try "photo (1).jpg", then "photo
                        // (2).jpg", until the name is free.
                        while (File.Exists(targetFile))
                        {
                            attempt++;
                            targetFile = Path.Combine(targetDir, string.Format("{0} ({1}){2}", fileNameNoExtension, attempt, fileExtension));
                        }

                        // The name is chosen only after the response stream opens, so a failed
                        // request creates no file.
                        using (Stream streamToWriteTo = File.OpenWrite(targetFile))
                        {
                            await stream.CopyToAsync(streamToWriteTo);

                            await streamToWriteTo.FlushAsync();
                        }
                    }
                }

                _triggerSuccess(targetFile);
            }
            catch (Exception ex)
            {
                _triggerError(ex);
            }
        }
    }
}
