using log4net;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SytaTro
{
    /// <summary>
    /// Moves and lists the files of the LinkIT work folders; no file is ever overwritten.
    /// </summary>
    public class DirectoryScanner
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DirectoryScanner));

        public static DirectoryScanner Instance { get; } = new DirectoryScanner();

        private LinkITConfig.LinkITSection Dirs { get { return LinkITConfig.Instance.LinkIT; } }

        /// <summary>
        /// The path itself when no file is there, else "name_1.ext", "name_2.ext", ... in the same
        /// folder.
        /// </summary>
        public string UniqueFileName(string path)
        {
            string uniquePath = path;
            for (int i = 1; File.Exists(uniquePath); i++)
            {
                uniquePath = Path.Combine(Path.GetDirectoryName(path), string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(path), i, Path.GetExtension(path)));
            }
            return uniquePath;
        }

        public FileInfo MoveFileToProcessingDir(FileInfo fileInfo)
        {
            return MoveFileTo(fileInfo, Dirs.ProcessingDir);
        }

        public FileInfo MoveFileToSentDir(FileInfo fileInfo)
        {
            return MoveFileTo(fileInfo, Dirs.SentDir);
        }

        public FileInfo MoveFileToErrorDir(FileInfo fileInfo)
        {
            return MoveFileTo(fileInfo, Dirs.ErrorDir);
        }

        public FileInfo MoveFileToIncomingDir(FileInfo fileInfo)
        {
            return MoveFileTo(fileInfo, Dirs.IncomingDir);
        }

        /// <summary>
        /// A unique path in the sent folder for a file of that name.
        /// </summary>
        public string FileInSentFolder(string name)
        {
            return UniqueFileName(Path.Combine(Dirs.SentDir, name));
        }

        /// <summary>
        /// The .xml files waiting in the to-send folder, oldest first, each paired with its
        /// response file of the same name in the response folder; hasResponse keeps those whose
        /// response exists, or those whose response does not.
        /// </summary>
        public List<KeyValuePair<FileInfo, FileInfo>> FetchFilesToSend(bool hasResponse)
        {
            return new DirectoryInfo(Dirs.ToSendDir).GetFiles("*.xml")
                .OrderBy(f => f.LastWriteTime).ThenBy(f => f.Name)
                .Select(f => new KeyValuePair<FileInfo, FileInfo>(f, new FileInfo(Path.Combine(Dirs.ResponseDir, f.Name))))
                .Where(pair => pair.Value.Exists == hasResponse)
                .ToList();
        }

        /// <summary>
        /// A missing file is not moved: the FileInfo returned then does not exist.
        /// </summary>
        private FileInfo MoveFileTo(FileInfo fileInfo, string directory)
        {
            if (!File.Exists(fileInfo.FullName))
            {
                LogHelper.LogWarningFormat(log, "Fichier non trouvé <{0}>", fileInfo.FullName);
                return new FileInfo(fileInfo.FullName);
            }
            string target = UniqueFileName(Path.Combine(directory, fileInfo.Name));
            File.Move(fileInfo.FullName, target);
            log.DebugFormat("Déplacement de <{0}> vers <{1}>", fileInfo.FullName, target);
            return new FileInfo(target);
        }
    }
}
