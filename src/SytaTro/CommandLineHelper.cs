/*
 * Turns the program's command-line arguments into a launch mode, with an optional file path, a
 * numeric id and error text, and prints the product name, version and usage. The constructor reads
 * args[0] case-insensitively and, for some options, args[1] or args[2]. Any other first argument
 * leaves the mode at None. After construction the caller reads LaunchMode, error, fica and resaId.
 * echoProductName and echoUsage do not depend on the constructor; the first writes to both the
 * console and the log.
 */
using log4net;
using System;
using System.Diagnostics;
using System.Reflection;

namespace SytaTro
{
    public class CommandLineHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CommandLineHelper));
        
        public CommandLineLaunchMode LaunchMode { get; private set; }
        public String error { get; private set; }
        public String fica { get; private set; }
        /// <summary>
        /// Nullable, so a missing id is distinct from an id of zero. It stays null when the id
        /// argument is absent or is not an integer.
        /// </summary>
        public int? resaId { get; private set; }
        public CommandLineHelper(string[] args)
        {
            // Stays None for an empty array, an unknown option, or an option missing its required
            // argument. Only the last case also sets error, so callers must check error to tell
            // the cases apart.
            LaunchMode = CommandLineLaunchMode.None;
            if (args.Length > 0)
            {
                switch (args[0].ToLower())
                {
                    case "-init":
                        LaunchMode = CommandLineLaunchMode.Init;
                        break;
                    case "-test":
                        LaunchMode = CommandLineLaunchMode.Test;
                        break;
                    case "-directories":
                        LaunchMode = CommandLineLaunchMode.Directories;
                        break;
                    case "-send":
                        // The file argument is required here. Without it the mode stays None and
                        // only error is set.
                        if (args.Length >= 2)
                        {
                            LaunchMode = CommandLineLaunchMode.Send;
                            fica = args[1];
                        }
                        else
                        {
                            error = "Fichier a envoyer non spécifié !";
                        }

                        break;
                    case "-sendall":
                        LaunchMode = CommandLineLaunchMode.SendAll;
                        break;
                    case "-mail":
                        // The id is optional. "-mail 42" sets resaId to 42, while "-mail" or
                        // "-mail abc" still select Mail and leave resaId null.
                        if (args.Length>=2 && int.TryParse(args[1],out var resaMailId))
                        {
                            resaId = resaMailId;
                        }
                        LaunchMode = CommandLineLaunchMode.Mail;
                        break;
                    case "-mailnoack":
                        if (args.Length >= 2 && int.TryParse(args[1], out var resaMailNoAckId))
                        {
                            resaId = resaMailNoAckId;
                        }
                        LaunchMode = CommandLineLaunchMode.MailNoAck;
                        break;
                    case "-ping":
                        LaunchMode = CommandLineLaunchMode.Ping;
                        break;
                    case "-testconvresa":
                        if (args.Length >=2)
                        {
                            LaunchMode = CommandLineLaunchMode.TestConvResa;
                            fica = args[1];
                        }
                        else
                        {
                            error = "Fichier a envoyer non spécifié !";
                        }
                        // Checked separately from the file test above, so "-testconvresa f.xml 7"
                        // gives TestConvResa, fica "f.xml" and resaId 7. A third argument that is
                        // not an integer is ignored.
                        if (args.Length >= 3 && int.TryParse(args[2],out var id))
                        {
                            resaId = id;
                        }
                        break;
                    case "-forcepurge":
                        LaunchMode = CommandLineLaunchMode.ForcePurge;
                        break;
                }
            }
        }

        public void echoProductName()
        {
            // Gets the file version
            var entryAssembly = Assembly.GetEntryAssembly();
            // The version is the file version stamped on the entry assembly's file on disk.
            var fileLocation = entryAssembly.Location;
            var versionInfo = FileVersionInfo.GetVersionInfo(fileLocation);
            var version = versionInfo.FileVersion;
            // Gets the product name
            var callingAssembly = Assembly.GetCallingAssembly();
            var productAttributes = callingAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            // With no product attribute the name is empty, so the printed line starts with a
            // space.
            var product = productAttributes.Length == 0 ? "" : ((AssemblyProductAttribute) productAttributes[0]).Product;

            string info = $"{product} {version}";
            Console.WriteLine(info);
            log.Info(info);
        }

        public void echoUsage()
        {
            Console.WriteLine();
            Console.WriteLine("Usage:\n");
            Console.WriteLine("    -init        Initialisation de la configuration");
            Console.WriteLine("    -test        Test de la configuration");
            Console.WriteLine("    -directories Création des répertoires");
            Console.WriteLine("    -send fica   Envoi du fichier <fica>");
            Console.WriteLine("    -sendall     Envoi des fichiers");
            Console.WriteLine("    -mail [resa] Réception des mails");
            Console.WriteLine("    -ping        Ping du serveur");
            Console.WriteLine();
        }
    }
}
