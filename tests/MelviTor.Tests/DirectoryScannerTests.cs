/*
 * Runs DirectoryScanner on throwaway folders under the temp path. Each test instance points the
 * shared LinkIT folders at its own root and writes files with chosen ages. The tests then check
 * counters added to taken names, the move of a missing file, and the order and split of the files
 * waiting to be sent.
 */
using System;
using System.IO;
using System.Linq;
using SytaTro;
using Xunit;

namespace MelviTor.Tests
{
    [Collection("LinkITConfig")]
    public class DirectoryScannerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "scanner-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The scanner reads the folders through LinkITConfig.Instance on each call, so setting
        /// them in the constructor is enough.
        /// </summary>
        private readonly DirectoryScanner scanner = DirectoryScanner.Instance;

        public DirectoryScannerTests()
        {
            var dirs = LinkITConfig.Instance.LinkIT;
            dirs.ToSendDir = Directory.CreateDirectory(Path.Combine(root, "ToSend")).FullName;
            dirs.ResponseDir = Directory.CreateDirectory(Path.Combine(root, "Response")).FullName;
            dirs.ErrorDir = Directory.CreateDirectory(Path.Combine(root, "Error")).FullName;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string NewFile(string folder, string name, int daysOld = 0)
        {
            string path = Path.Combine(root, folder, name);
            File.WriteAllText(path, name);
            // Setting the write time back by daysOld gives the age that orders FetchFilesToSend.
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-daysOld));
            return path;
        }

        [Fact]
        public void UniqueFileName_AddsACounterWhileTheNameIsTaken()
        {
            string path = Path.Combine(root, "Error", "a.xml");
            Assert.Equal(path, scanner.UniqueFileName(path));

            NewFile("Error", "a.xml");
            NewFile("Error", "a_1.xml");

            // Both a.xml and a_1.xml are taken, so the counter reaches 2.
            Assert.Equal(Path.Combine(root, "Error", "a_2.xml"), scanner.UniqueFileName(path));
        }

        [Fact]
        public void Move_KeepsFilesOfTheSameName_AndLeavesAMissingFileAlone()
        {
            NewFile("Error", "f.xml");
            FileInfo moved = scanner.MoveFileToErrorDir(new FileInfo(NewFile("ToSend", "f.xml")));

            Assert.True(moved.Exists);
            Assert.Equal("f_1.xml", moved.Name);
            // The content is the file's original name, which shows that the ToSend file was moved
            // and that Error/f.xml was not overwritten.
            Assert.Equal("f.xml", File.ReadAllText(moved.FullName));

            FileInfo missing = scanner.MoveFileToErrorDir(new FileInfo(Path.Combine(root, "ToSend", "gone.xml")));
            Assert.False(missing.Exists);
            // The failed move left the error folder as it was.
            Assert.Equal(new[] { "f.xml", "f_1.xml" }, Directory.GetFiles(Path.Combine(root, "Error")).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void FetchFilesToSend_GivesWaitingXmlFilesOldestFirst_SplitByResponse()
        {
            NewFile("ToSend", "new.xml", 0);
            NewFile("ToSend", "old.xml", 2);
            NewFile("ToSend", "answered.xml", 1);
            NewFile("ToSend", "notes.txt", 3);
            NewFile("Response", "answered.xml");

            // notes.txt is dropped because it is not .xml. answered.xml is dropped because it has
            // a response. old.xml (2 days) comes before new.xml (0 days).
            Assert.Equal(new[] { "old.xml", "new.xml" }, scanner.FetchFilesToSend(hasResponse: false).Select(p => p.Key.Name));
            Assert.Equal(new[] { "answered.xml" }, scanner.FetchFilesToSend(hasResponse: true).Select(p => p.Key.Name));
        }
    }
}
