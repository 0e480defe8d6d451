/*
 * Exchanges OTA XML messages with the configured endpoint over HTTP POST, wrapping each one in a
 * SOAP envelope and unwrapping the reply. SendDocumentAsync sends a wrapped copy, saves the raw
 * reply in ResponseDir and turns a 504 into a TimeoutException, which SendDocumentWithRetryAsync
 * retries; PingAsync goes through that path. HttpSend instead returns the unwrapped reply after
 * the shared error checks and an optional caller check. MailAsync fetches pending reservations
 * through HttpSend and writes each one as a notification file through ProcessResa. It can then
 * acknowledge each one through AckResa before moving the file on. Request files move from
 * ProcessingDir to the sent or error directory depending on the outcome.
 */
using log4net;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using SytaTro;
using MelviTor.SytaTro;
using MelviTor.Synxis.Exceptions;
using MelviTor.Synxis.Models;
using MelviTor.Synxis.Templates;
using MelviTor.Synxis.Helpers;

namespace MelviTor.Synxis.Services
{
    /// <summary>
    /// Définition du service de communication
    /// </summary>
    public class CommunicationService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CommunicationService));

        public CommunicationService()
        {
            LogHelper.LogInfoFormat(log, "SERVER: {0}", LinkITConfig.Instance.EbXML.Url);
        }

        /// <summary>
        /// The ping takes the retry path, so a gateway timeout is tried again up to NbRetry
        /// attempts; LoadXml throws before any send if the template output is not well-formed XML.
        /// </summary>
        public async Task PingAsync()
        {
            LogHelper.LogInfo(log, "Ping API ...");

            var msg = new TplPing { Model = new MPingRQ() }.GenerateString();

            var doc = new XmlDocument();
            doc.LoadXml(msg);

            await SendDocumentWithRetryAsync(doc);
        }

        /// <summary>
        /// Envoi brut d'un document OTA
        /// </summary>
        public async Task SendDocumentAsync(XmlDocument doc, int tryNumber)
        {
            // Only chooses between the two log formats below; the retry limit itself is applied in
            // SendDocumentWithRetryAsync.
            var nbRetry = LinkITConfig.Instance.EbXML.NbRetry;
            // Read before wrapping, so it names the OTA message rather than the envelope; it feeds
            // the log lines and the saved response file name.
            var message = doc.DocumentElement.Name;

            // A copy is wrapped, so the caller's document stays unwrapped for the next retry.
            doc = (XmlDocument)doc.Clone();
            doc.InjectSoapEnveloppe();

            using (var client = new HttpClient())
            {
                // The request below carries the full absolute URL, so BaseAddress does not change
                // its target.
                client.BaseAddress = new Uri(LinkITConfig.Instance.EbXML.Url);

                if (nbRetry > 1) {
                    LogHelper.LogInfoFormat(log, "Essai [{1}] envoi du message: {0}", message, tryNumber);
                } else {
                    LogHelper.LogInfoFormat(log, "Envoi du message: {0}", message);
                }
                client.DefaultRequestHeaders.Add("Accept", "text/xml; charset=utf-8");

                var request = new HttpRequestMessage(
                    HttpMethod.Post,
                    LinkITConfig.Instance.EbXML.Url
                );
                request.Content = new StringContent(doc.OuterXml);

                // Appel du web service
                HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                // ResponseHeadersRead lets SendAsync return once the headers arrive; the body is
                // read afterwards in either branch.
                LogHelper.LogInfoFormat(log, "Response status code: {0}", response.StatusCode);

                // Vérification de la réponse
                if (response.IsSuccessStatusCode)
                {
                    var strContent = await response.Content.ReadAsStringAsync();

                    // The raw reply, envelope included, is written before parsing, so it stays on
                    // disk even when LoadXml or validation throws below.
                    var fileName = DirectoryScanner.Instance.UniqueFileName(
                        Path.Combine(LinkITConfig.Instance.LinkIT.ResponseDir, ReservitHelper.GenerateNamedId(message) + ".xml")
                    );
                    log.DebugFormat("Ecriture réponse <{0}>", fileName);
                    File.WriteAllText(fileName, strContent);

                    var xmlResponse = new XmlDocument();
                    // A body that is not XML throws here as an ordinary exception, which the retry
                    // loop does not retry.
                    xmlResponse.LoadXml(strContent);
                    // Stripping the envelope puts the OTA payload at the root, which is where
                    // ValidateResponseContent looks.
                    xmlResponse.RemoveSoapEnveloppe();

                    ValidateResponseContent(xmlResponse);
                }
                else
                {
                    var strContent = await response.Content.ReadAsStringAsync();
                    // Only a 504 becomes a TimeoutException, the one type
                    // SendDocumentWithRetryAsync retries; every other failure status throws a
                    // plain Exception carrying the body text.
                    if (response.StatusCode == HttpStatusCode.GatewayTimeout) {
                        throw new TimeoutException(strContent);
                    }
                    throw new Exception(strContent);
                }

            }
        }

        /// <summary>
        /// Envoi d'un document avec mécanisme de retry
        /// </summary>
        public async Task SendDocumentWithRetryAsync(XmlDocument doc)
        {
            // NbRetry counts total attempts: with 3, the first two timeouts each cost one wait and
            // the third timeout is rethrown, so at most three sends occur.
            var retryCount = LinkITConfig.Instance.EbXML.NbRetry;
            // RetryInterval is read as milliseconds, so 5000 gives a five-second wait, which is
            // logged through TotalSeconds.
            var sleepPeriod = new TimeSpan(0, 0, 0, 0, LinkITConfig.Instance.EbXML.RetryInterval);

            // Incremented before each call, so the first attempt is logged as try 1.
            var tryNumber = 0;

            // Boucle de sécurité
            while (true) {
                try
                {
                    await SendDocumentAsync(doc, ++tryNumber);
                    break;
                }
                catch (TimeoutException timeoutEx)
                {
                    LogHelper.LogError(log, timeoutEx.Message);
                    // Only a TimeoutException reaches this counter; any other exception leaves the
                    // loop at once through the next catch.
                    if (--retryCount == 0) { throw timeoutEx; }
                    LogHelper.LogErrorFormat(log, "Echec, nouvel essai dans {0} secondes", sleepPeriod.TotalSeconds);
                    // The wait blocks the current thread for the whole interval before the loop
                    // sends again.
                    Thread.Sleep(sleepPeriod);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Réalise un envoi HTTP SOAP
        /// </summary>
        public async Task<XmlDocument> HttpSend(string rawContent, Action<XmlDocument> validationFct = null)
        {
            // Parsing first means malformed input throws before any connection is made; the root
            // name is kept for the log line.
            XmlDocument xmlContent = new XmlDocument();
            xmlContent.LoadXml(rawContent);
            var message = xmlContent.DocumentElement.Name;

            LogHelper.LogInfo(log, message + " ...");

            // Entourage du soap
            xmlContent.InjectSoapEnveloppe();

            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(LinkITConfig.Instance.EbXML.Url);
                client.DefaultRequestHeaders.Accept.Clear();

                var rqMsg = new HttpRequestMessage(
                    HttpMethod.Post,
                    LinkITConfig.Instance.EbXML.Url
                );
                rqMsg.Content = new StringContent(xmlContent.OuterXml);

                client.DefaultRequestHeaders.Add("Accept", "text/xml; charset=utf-8");

                // Appel du web service
                HttpResponseMessage response = await client.SendAsync(rqMsg, HttpCompletionOption.ResponseHeadersRead);
                LogHelper.LogInfoFormat(log, "Response status code: {0}", response.StatusCode);

                // Vérification de la réponse
                if (response.IsSuccessStatusCode)
                {
                    var strContent = await response.Content.ReadAsStringAsync();

                    // Epluchage du envelope htng
                    var resultDoc = new XmlDocument();
                    resultDoc.LoadXml(strContent);
                    resultDoc.RemoveSoapEnveloppe();

                    // The shared error checks run first, then the caller's check; if either one
                    // throws, the method stops before the unwrapped document is returned.
                    ValidateResponseContent(resultDoc);
                    validationFct?.Invoke(resultDoc);

                    return resultDoc;
                }
                else
                {
                    // Unlike SendDocumentAsync, this path does not single out a 504, so callers of
                    // HttpSend get a plain Exception for every failure status.
                    throw new Exception(await response.Content.ReadAsStringAsync());
                }

            }
        }

        /// <summary>
        /// Récupère les réservations
        /// </summary>
        public async Task MailAsync(bool ack, int? lastResaId)
        {
            var requestOTA = new MHotelGetMsgRQ();
            var xmlReq = new TplHotelGetMsgRQ { Model = requestOTA }.GenerateString();

            // The request is written to ProcessingDir before sending, then moved to the error
            // directory on failure or to the sent directory on success.
            var uniqueFilenameReq = DirectoryScanner.Instance.UniqueFileName(
                    Path.Combine(LinkITConfig.Instance.LinkIT.ProcessingDir, ReservitHelper.GenerateNamedId(@"req_OTA_HotelGetMsgRQ") + ".xml")
                );
            File.WriteAllText(uniqueFilenameReq, xmlReq);

            XmlDocument result;

            try
            {
                result = await HttpSend(xmlReq);
            }
            catch (Exception e)
            {
                DirectoryScanner.Instance.MoveFileToErrorDir(new FileInfo(uniqueFilenameReq));
                throw e;
            }
            DirectoryScanner.Instance.MoveFileToSentDir(new FileInfo(uniqueFilenameReq));

            // Sauvegarde du résultat soap dans le dossier des réponses
            var rspFilename = DirectoryScanner.Instance.UniqueFileName(
                    Path.Combine(LinkITConfig.Instance.LinkIT.ResponseDir, ReservitHelper.GenerateNamedId(@"resp_OTA_HotelGetMsgRQ") + ".xml")
                );
            // The saved response is the unwrapped document, since HttpSend has already removed the
            // envelope.
            result.Save(rspFilename);

            LogHelper.LogInfo(log, "Lecture des résas ...");

            // Parse la réponse OTA HotelGetMsgRS
            var responseOTA = new MHotelGetMsgRS(result);
            LogHelper.LogInfoFormat(log, "{0} résa(s) trouvée(s)", responseOTA.HotelReservations.Count);

            // lastId is the running PMS id, raised once for each reservation acknowledged with a
            // forced id, so forced ids run in sequence.
            int? lastId = lastResaId;

            // pour chaque Résa ...
            foreach (var resa in responseOTA.HotelReservations)
            {
                // Génère le xml pour la transfo dans LinkIT
                FileInfo fiResaReservit = ProcessResa(resa);

                // ProcessResa runs before this try, so if it throws, no file is moved and the
                // exception leaves the loop directly.
                try
                {
                    // When ack is false, each notification file moves straight to the incoming
                    // directory without any reply to the server.
                    if (ack)
                    {
                        string forcedId = null;

                        // solution de contournement en attendant la réponse de Reservit
                        if (
                                (resa.ResStatus == ReservitStatus.Initiate.StringValue())
                                ||
                                (resa.ResStatus == ReservitStatus.Modify.StringValue() && resa.PmsReservationID==null)
                            )
                        {
                            // Example with lastResaId 100 and reservations new, cancel and
                            // modify-without-PMS-id: the new one gets 101, the cancel gets no
                            // forced id, and the modify gets 102. With lastResaId null, forcedId
                            // stays null and AckResa falls back to the other ids.
                            forcedId = lastId.HasValue ? (lastId + 1).ToString() : null;
                        }

                        await AckResa(resa, forcedId);

                        // The counter moves on only after an ack that used a forced id, so no PMS
                        // id is skipped.
                        if (forcedId != null) { lastId += 1; }
                    }

                    // Make file as processed
                    DirectoryScanner.Instance.MoveFileToIncomingDir(fiResaReservit);
                }
                catch (Exception ex)
                {
                    // Move file as error
                    DirectoryScanner.Instance.MoveFileToErrorDir(fiResaReservit);
                    // The first failing reservation stops the loop: earlier files have already
                    // been moved, and later reservations get no notification file.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Processus d'acquisition d'une résa
        /// </summary>
        public FileInfo ProcessResa(MHotelReservation resa)
        {
            // Génère le xml pour la transfo dans LinkIT
            var msg = new TplHotelResNotifRQ { Model = resa }.GenerateString();

            // The file name includes the reservation's UniqueId; the file stays in ProcessingDir
            // until MailAsync moves it.
            var filename = DirectoryScanner.Instance.UniqueFileName(
                    Path.Combine(LinkITConfig.Instance.LinkIT.ProcessingDir, ReservitHelper.GenerateNamedId(@"resa_OTA_HotelResNotifRQ_" + resa.UniqueId) + ".xml")
                );
            var docNotifResa = new XmlDocument();
            docNotifResa.LoadXml(msg);
            docNotifResa.SavePrettify(filename);

            return new FileInfo(filename);
        }

        /// <summary>
        /// Both paths are relative to the document node, so only a root element named error or
        /// OTA_ErrorRS fails the check; an OTA_ErrorRS without an ErrorMessage attribute reports
        /// its whole XML.
        /// </summary>
        private void ValidateResponseContent(XmlDocument xmlResponse)
        {
            var nsmgr = xmlResponse.BuildNamespaceManager("x");

            var xn = xmlResponse.SelectSingleNode("x:error", nsmgr);
            if (xn != null)
            {
                throw new SynResponseValidationException(xn.InnerText);
            }
            xn = xmlResponse.SelectSingleNode("x:OTA_ErrorRS", nsmgr);
            if (xn != null)
            {
                var ex = new SynResponseValidationException(xn.Attributes?["ErrorMessage"]?.Value ?? xn.OuterXml);
                ex.Data.Add("content", xn.OuterXml);
                throw ex;
            }
        }

        /// <summary>
        /// Envoi back un message pour acquitter la réception de la réservation
        /// </summary>
        public async Task AckResa(MHotelReservation resa, string forcePmsResaId)
        {
            var synResaId = resa.CrsReservationID;
            // The CRS id is required both as the last fallback for the PMS id and for the UniqueID
            // and ResIDType set below.
            if (synResaId == null)
            {
                throw new Exception("ID résa non détecté !");
            }

            // Precedence is the forced id, then the reservation's PMS id, then the CRS id; with no
            // forced id and no PMS id, a CRS value of 12345 is also sent back as the PMS value.
            var pmsResaId = forcePmsResaId ?? resa.PmsReservationID?.ResIDValue ?? synResaId.ResIDValue;
            LogHelper.LogInfo(log, "Acquittement de la Résa " + synResaId.ResIDValue);

            // Génération du fichier OTA d'acquittement
            var ackItem = new MHotelResNotifRQ();
            ackItem.UniqueID = synResaId.ResIDValue;
            ackItem.ResIDValue = pmsResaId; // Etrange
            ackItem.ResIDType = synResaId.ResIDType;

            string xmlContent = new TplAckResa { Model = ackItem }.GenerateString();

            var fnReqAck = DirectoryScanner.Instance.UniqueFileName(
                    Path.Combine(LinkITConfig.Instance.LinkIT.ProcessingDir, ReservitHelper.GenerateNamedId(@"req_AckResa_" + resa.UniqueId) + ".xml")
                );

            // The acknowledgement is saved in ProcessingDir before sending, then moved to the sent
            // or error directory depending on the outcome.
            File.WriteAllText(fnReqAck, xmlContent);

            try
            {
                // Beyond the shared error checks, the acknowledgement counts as accepted only if a
                // Success element appears at any depth of the reply.
                var result = await HttpSend(xmlContent, xmlResponse =>
                {
                    var nsmgr = xmlResponse.BuildNamespaceManager("x");
                    if (xmlResponse.SelectSingleNode("//x:Success", nsmgr) == null)
                    {
                        // The warning text is reported, or the full response XML when there is none.
                        var ex = new SynResponseValidationException(xmlResponse.SelectSingleNode("//x:Warning", nsmgr)?.InnerText ?? xmlResponse.InnerXml);
                        ex.Data.Add("content", xmlResponse.InnerXml);
                        throw ex;
                    }
                });
                DirectoryScanner.Instance.MoveFileToSentDir(new FileInfo(fnReqAck));
                var fnRespAck = DirectoryScanner.Instance.UniqueFileName(
                        Path.Combine(LinkITConfig.Instance.LinkIT.ResponseDir, ReservitHelper.GenerateNamedId(@"resp_AckResa_" + resa.UniqueId) + ".xml")
                    );
                // The response is saved only after the request file has moved to the sent
                // directory.
                result.Save(fnRespAck);
            }
            catch (Exception e)
            {
                // Any failure, including the Success check, moves the request file to the error
                // directory before the exception is rethrown.
                DirectoryScanner.Instance.MoveFileToErrorDir(new FileInfo(fnReqAck));
                throw e;
            }
        }
    }
}
