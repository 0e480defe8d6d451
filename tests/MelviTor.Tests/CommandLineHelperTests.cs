/*
 * Checks how CommandLineHelper turns arguments into a launch mode. The first argument picks the
 * mode whatever its case. Modes that need a file or a number take it from the arguments that
 * follow; a missing file leaves the mode None and sets an error message.
 */
using SytaTro;
using Xunit;

namespace MelviTor.Tests
{
    public class CommandLineHelperTests
    {
        /// <summary>
        /// A row with no argument gives an empty args array, and the mode is None.
        /// </summary>
        [Theory]
        [InlineData(CommandLineLaunchMode.None)]
        [InlineData(CommandLineLaunchMode.None, "-unknown")]
        [InlineData(CommandLineLaunchMode.Init, "-INIT")]
        [InlineData(CommandLineLaunchMode.Test, "-test")]
        [InlineData(CommandLineLaunchMode.Directories, "-Directories")]
        [InlineData(CommandLineLaunchMode.SendAll, "-sendall")]
        [InlineData(CommandLineLaunchMode.Ping, "-ping")]
        [InlineData(CommandLineLaunchMode.ForcePurge, "-forcepurge")]
        public void FirstArgumentSelectsTheModeWhateverItsCase(CommandLineLaunchMode mode, params string[] args)
        {
            Assert.Equal(mode, new CommandLineHelper(args).LaunchMode);
        }

        [Fact]
        public void FileModesNeedAFile_ElseModeStaysNoneWithAnError()
        {
            var send = new CommandLineHelper(new[] { "-send", "rates.xml" });
            Assert.Equal(CommandLineLaunchMode.Send, send.LaunchMode);
            Assert.Equal("rates.xml", send.fica);

            var noFile = new CommandLineHelper(new[] { "-send" });
            Assert.Equal(CommandLineLaunchMode.None, noFile.LaunchMode);
            Assert.Equal("Fichier a envoyer non spécifié !", noFile.error);

            // The third argument is parsed into resaId.
            var conv = new CommandLineHelper(new[] { "-testconvresa", "rs.xml", "41" });
            Assert.Equal(CommandLineLaunchMode.TestConvResa, conv.LaunchMode);
            Assert.Equal(41, conv.resaId);
            Assert.NotNull(new CommandLineHelper(new[] { "-testconvresa" }).error);
        }

        [Fact]
        public void MailModesTakeAnOptionalNumericLastId()
        {
            Assert.Equal(12, new CommandLineHelper(new[] { "-mail", "12" }).resaId);

            // A last id that is not a number gives a null resaId with the mode kept, not an error.
            var noAck = new CommandLineHelper(new[] { "-mailnoack", "abc" });
            Assert.Equal(CommandLineLaunchMode.MailNoAck, noAck.LaunchMode);
            Assert.Null(noAck.resaId);
        }
    }
}
