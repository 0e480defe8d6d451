/*
 * Deletes files in one directory by age and extension, logging each deletion. A missing directory
 * is skipped silently.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;

namespace SytaTro
{
    public static class FileHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FileHelper));

        public static void RemoveFilesOlderThan(DirectoryInfo directory, int nbDays, List<string> extensions)
        {
            if (!directory.Exists)
            {
                return;
            }
            foreach (var filename in Directory.GetFiles(directory.FullName))
            {
                var file = new FileInfo(filename);
                // Only top-level files are checked, and age uses creation time. Extensions must
                // match exactly, including the leading dot and letter case, as in ".xml".
                if (file.CreationTime < DateTime.Now.AddDays(-nbDays) && extensions.Contains(file.Extension))
                {
                    log.InfoFormat("Suppression de <{0}>", file.FullName);
                    file.Delete();
                }
            }
        }
    }
}
