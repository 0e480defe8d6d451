/*
 * Console entry point that picks one action from the command line and runs it against the XML
 * configuration held by LinkITConfig.Instance. Logging is set up first, from a file named after
 * the running executable. Every mode except None and Init then loads the configuration through
 * ReadConfiguration and acts only when that file exists. The send modes move each file through the
 * processing, sent and error folders of DirectoryScanner, rendering rate and inventory documents
 * through templates before posting them, while the mail, ping and test modes go through
 * CommunicationService. After any mode other than None and Init, Purge deletes aged files from the
 * working folders.
 */
using log4net;
using log4net.Config;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using SytaTro;
using MelviTor.SytaTro;
using MelviTor.Synxis.Exceptions;
using MelviTor.Synxis.Models;
using MelviTor.Synxis.Services;
using MelviTor.Synxis.Templates;

namespace MelviTor
{
    class Program
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// Prints the configuration path, loads the file when present, and returns whether it
        /// exists; a load failure is only logged and printed, so an existing but unreadable file
        /// still returns true and the caller carries on.
        /// </summary>
        private static bool ReadConfiguration()
        {
            FileInfo fiCfg = LinkITConfig.Instance.Fi;
            Console.WriteLine(fiCfg.FullName);
            if (fiCfg.Exists)
            {
                Console.WriteLine(string.Format("Configuration: {0}", fiCfg.Name));
                log.DebugFormat("Configuration: {0}", fiCfg.Name);
                try
                {
                    LinkITConfig.Instance.Load();
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Fichier de configuration Xml invalide: {0}", ex.Message);
                    Console.WriteLine(string.Format("Fichier de configuration Xml invalide: {0}", ex.Message));
                }
            }
            else
            {
                Console.WriteLine(string.Format("ERREUR: Configuration: {0} non trouvée !", fiCfg.Name)); // laisser celui ci.
                log.ErrorFormat("Configuration: {0} non trouvée !", fiCfg.Name);
            }
            return fiCfg.Exists;
        }

        static void Main(string[] args)
		{
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

			// For a process named MelviTor the logging file is MelviTor-log.xml, looked up in the
			// current working directory, which need not be the executable's folder.
			string currentExeName = Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().ProcessName);
			string log4NetFileName = $"{currentExeName}-log.xml";
			FileInfo log4NetFileInfo = new FileInfo(Path.Combine(Directory.GetCurrentDirectory(), log4NetFileName));

			// Reported on the console because log4net is not configured yet; Configure is still
			// called with the missing file.
			if (log4NetFileInfo.Exists == false)
			{
				Console.WriteLine(string.Format("Configuration introuvable ! {0}", log4NetFileName));
			}

			XmlConfigurator.Configure(log4NetFileInfo);
			log.Info("Démarrage de l'application.");
			log.InfoFormat("args: {0}", string.Join(" ", args));

			// LaunchMode, resaId and fica all come from this parsed command line and drive the
			// switch below.
			CommandLineHelper commandLine = new CommandLineHelper(args);
			commandLine.echoProductName();

			// dernière résa
			if( commandLine.resaId != null )
			{
				// resaId is nullable; its value is passed to the mail modes and, plus one, becomes
				// the proposed PMS number in TestConvResa.
				LogHelper.LogInfoFormat(log, "Dernière resa: {0}", commandLine.resaId.Value);
			}

			switch (commandLine.LaunchMode)
			{
				case CommandLineLaunchMode.None:
					commandLine.echoUsage();
					break;
				case CommandLineLaunchMode.Init:
					LinkITConfig.Instance.Init();
					break;
				case CommandLineLaunchMode.Test:
					// Each mode that touches configured folders or services is guarded by
					// ReadConfiguration, so a missing configuration file leaves only the log
					// message.
					if (ReadConfiguration())
					{
						LinkITConfig.Instance.echoTestConfig();
                    }
                    break;
				case CommandLineLaunchMode.Directories:
					if (ReadConfiguration())
					{
                        LinkITConfig.Instance.CreateDirectories();
					}
					break;
				case CommandLineLaunchMode.Send:
					if (ReadConfiguration())
					{
                        // fica is taken as a file name relative to ToSendDir.
                        FileInfo fileInfo = new FileInfo(System.IO.Path.Combine(LinkITConfig.Instance.LinkIT.ToSendDir, commandLine.fica));
                        SendFile(fileInfo);
					}
					break;
				case CommandLineLaunchMode.SendAll:
					if (ReadConfiguration())
					{
						// SendFile logs and absorbs its own failures, so one bad file does not
						// stop the rest of the loop.
						var files = DirectoryScanner.Instance.FetchFilesToSend(hasResponse: false);
						foreach (var file in files)
						{
							SendFile(file.Key);
						}
					}
					break;
				case CommandLineLaunchMode.Mail:
					if (ReadConfiguration())
					{
                        try
						{
							CommunicationService communicationService = new CommunicationService();
                            // Main is synchronous, so the task is blocked on;
                            // GetAwaiter().GetResult() rethrows the task's own exception rather
                            // than an AggregateException, and the catch logs it. The first
                            // argument is the only difference from MailNoAck.
                            communicationService.MailAsync(true, commandLine.resaId).GetAwaiter().GetResult();
						}
						catch(Exception ex)
						{
							LogHelper.LogError(log, ex);
						}
					}
					break;
				case CommandLineLaunchMode.MailNoAck:
					if (ReadConfiguration())
					{
						try
						{
							CommunicationService communicationService = new CommunicationService();
                            communicationService.MailAsync(false, commandLine.resaId).GetAwaiter().GetResult();
                        }
						catch (Exception ex)
						{
							LogHelper.LogError(log, ex);
						}
					}
					break;
				case CommandLineLaunchMode.TestConvResa:
					if (ReadConfiguration())
					{
						try
						{
                            // fica is tried first as given, absolute or relative to the working
                            // directory, and only then under ToSendDir.
                            FileInfo fileInfo = new FileInfo(commandLine.fica);
                            if( !fileInfo.Exists ) {
                                fileInfo = new FileInfo(System.IO.Path.Combine(LinkITConfig.Instance.LinkIT.ToSendDir, commandLine.fica));
                            }
                            CommunicationService communicationService = new CommunicationService();
                            
                            XmlDocument doc = new XmlDocument();
                            doc.Load(fileInfo.FullName);

                            LogHelper.LogInfo(log,"Lecture des résas ...");
                            // Each reservation in the message is converted and written out, but no
                            // acknowledgement is sent in this mode.
                            MHotelGetMsgRS hotelGetMsgRS = new MHotelGetMsgRS(doc);
                            LogHelper.LogInfoFormat(log, "{0} résa(s) trouvée(s)", hotelGetMsgRS.HotelReservations.Count);

                            foreach(MHotelReservation resa in hotelGetMsgRS.HotelReservations )
                            {
								FileInfo resaFileInfo = communicationService.ProcessResa(resa);
								// The written file goes to the incoming folder, which the default
								// Purge leaves alone.
								FileInfo targetFileInfo = DirectoryScanner.Instance.MoveFileToIncomingDir(resaFileInfo);
                                LogHelper.LogInfoFormat(log, "Ecriture résa dans {0}", targetFileInfo.FullName);
                                string numberPMS = null;
                                // A PMS number is proposed only for a new reservation, or for a
                                // modification that has none yet; with resaId 41 the logged number
                                // is 42, and without resaId it stays null.
                                if(resa.ResStatus == ReservitStatus.Initiate.StringValue() || (resa.ResStatus == ReservitStatus.Modify.StringValue() && resa.PmsReservationID == null) ) { 
                                    numberPMS = commandLine.resaId != null ? (commandLine.resaId.Value+1).ToString() : null;
                                }
                                LogHelper.LogInfo(log, "Acquittement désactivé en mode TEST");
                                // Falls back to the reservation's existing PMS id, then to "?".
                                LogHelper.LogInfo(log, "numéro PMS [" + (numberPMS ?? resa.PmsReservationID?.ResIDValue ?? "?") + "]");
                            }
                        }
						catch (Exception ex)
						{
							LogHelper.LogError(log, ex);
						}
					}
					break;
				case CommandLineLaunchMode.Ping:
					if (ReadConfiguration())
					{
						try
						{
							CommunicationService communicationService = new CommunicationService();
							communicationService.PingAsync().GetAwaiter().GetResult();
						}
						catch (SynResponseValidationException syError)
						{
							// A validation exception carrying no Data entries counts as a
							// successful reply and is logged as a pong; one with entries is logged
							// as an error.
							if(syError.Data.Count == 0)
							{
								LogHelper.LogInfo(log,"... pong");
							}
							else
							{
								LogHelper.LogError(log, syError);
							}
						}
						catch (Exception ex)
						{
							LogHelper.LogError(log, ex);
						}
					}
					break;
				case CommandLineLaunchMode.ForcePurge:
					if( ReadConfiguration() )
					{
						// force passes age 0 and also clears the incoming folder; the ordinary
						// Purge after the switch then runs again with the default age.
						Purge(force: true);
                    }
                    break;
				default:
					Console.WriteLine("Non implémenté !");
					break;
			}
		
			// nota: les fichiers incoming doivent être nettoyés par lcp.
			if( new[] { CommandLineLaunchMode.None, CommandLineLaunchMode.Init }.Contains( commandLine.LaunchMode ) == false )
			{
				// Runs even when the chosen action failed or only tested, so every configured run
				// trims the working folders.
				Purge();
			}
		}

        /// <summary>
        /// Sends one file: moves it into processing, builds the request body, keeps a copy in the
        /// sent folder, posts it with retries, then moves the processed file to sent, or to error
        /// on any exception.
        /// </summary>
        static void SendFile(FileInfo fileInfo)
        {
            LogHelper.LogInfoFormat(log, "Traitement du fichier: {0}", fileInfo.Name);
            FileInfo dispatchedFileInfo = null;
            try
            {
                // All later reads use the moved file, while the original name is still used for
                // the request copy.
                dispatchedFileInfo = DirectoryScanner.Instance.MoveFileToProcessingDir(fileInfo);
                ReservitService rs = new ReservitService(dispatchedFileInfo.FullName);
                // The factory maps the detected type to a model; unknown types yield null, and the
                // raw file text is sent below instead.
                object model = rs.Load((objectType, xmlDocument) =>
                {
                    if (objectType == ZalvarenObjectType.Rate)
                    {
                        return new MHotelRateAmountNotifRQ(xmlDocument);
                    }
                    if (objectType == ZalvarenObjectType.Inventory)
                    {
                        return new MHotelInvCountNotifRQ(xmlDocument);
                    }
                    return null;
                });

                string str = string.Empty;
                // rs.objectType was set by Load, so this branch matches the model the factory
                // built.
                if (rs.objectType == ZalvarenObjectType.Rate)
                {
                    LogHelper.LogInfo(log, "Conversion [Rate] ...");
                    TplHotelRateAmountNotifRQ tpl = new TplHotelRateAmountNotifRQ();
                    tpl.Model = model as MHotelRateAmountNotifRQ;
                    str = tpl.GenerateString();

                }
                else if (rs.objectType == ZalvarenObjectType.Inventory)
                {
                    LogHelper.LogInfo(log, "Conversion [Inventory] ...");
                    TplHotelInvCountNotifRQ tpl = new TplHotelInvCountNotifRQ();
                    tpl.Model = model as MHotelInvCountNotifRQ;
                    str = tpl.GenerateString();
                }
                else
                {
                    LogHelper.LogInfo(log, "Pas de conversion, envoi brut.");
                    str = System.IO.File.ReadAllText(dispatchedFileInfo.FullName, System.Text.Encoding.UTF8);
                }

                CommunicationService communicationService = new CommunicationService();
                XmlDocument doc = new XmlDocument();
                // Parsing the rendered or raw text here means a body that is not well-formed XML
                // throws and sends the file to the error folder before anything is posted.
                doc.LoadXml(str);
                // The copy is written before sending, so it exists even when the send fails; for
                // rates.xml it is named req_rates.xml.
                doc.Save( DirectoryScanner.Instance.FileInSentFolder( string.Format("req_{0}", fileInfo.Name) ) );
                LogHelper.LogInfo(log, "Envoi ...");
                communicationService.SendDocumentWithRetryAsync(doc).GetAwaiter().GetResult();

                if (dispatchedFileInfo.Exists)
                {
                    DirectoryScanner.Instance.MoveFileToSentDir(dispatchedFileInfo);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers such as the SendAll loop
                // continue.
                LogHelper.LogError(log, ex);

                // A file that could not be moved to the processing folder stays where it was.
                if (dispatchedFileInfo != null && dispatchedFileInfo.Exists)
                {
                    DirectoryScanner.Instance.MoveFileToErrorDir(dispatchedFileInfo);
                }
            }
        }

		// supprime les fichier plus vieux que 7 jours.
		static void Purge(bool force=false)
		{
			// force passes 0 instead of 7 to every folder.
			int ageMin = force ? 0 : 7;
			FileHelper.RemoveFilesOlderThan(new DirectoryInfo(LinkITConfig.Instance.LinkIT.SentDir), ageMin, new List<string>() { ".xml" });
			// The response and error folders also hold .log files, so those are matched too.
			FileHelper.RemoveFilesOlderThan(new DirectoryInfo(LinkITConfig.Instance.LinkIT.ResponseDir), ageMin, new List<string>() { ".xml", ".log" });
			FileHelper.RemoveFilesOlderThan(new DirectoryInfo(LinkITConfig.Instance.LinkIT.ErrorDir), ageMin, new List<string>() { ".xml", ".log" });
			FileHelper.RemoveFilesOlderThan(new DirectoryInfo(LinkITConfig.Instance.LinkIT.ProcessingDir), ageMin, new List<string>() { ".xml" });
			FileHelper.RemoveFilesOlderThan(new DirectoryInfo(LinkITConfig.Instance.LinkIT.SoapDir), ageMin, new List<string>() { ".xml" });
			// The incoming folder is purged only when forced.
			if (force) {
				FileHelper.RemoveFilesOlderThan(new DirectoryInfo(LinkITConfig.Instance.LinkIT.IncomingDir), ageMin, new List<string>() { ".xml" });
			}
		}
    }
}
