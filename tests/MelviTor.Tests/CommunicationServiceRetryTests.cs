/*
 * Sends a document through CommunicationService to a local HttpListener that gives every request
 * the same status, then counts the attempts. A 504 is tried NbRetry times and ends in a
 * TimeoutException. Any other error status ends after the first attempt, with an Exception whose
 * message is the response body. The tests change the shared LinkITConfig instance, so they belong
 * to the "LinkITConfig" collection, which xUnit does not run in parallel with the other classes in
 * it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using MelviTor.Synxis.Services;
using SytaTro;
using Xunit;

namespace MelviTor.Tests
{
    /// <summary>
    /// SendDocumentWithRetryAsync against a listener that answers every request with one status.
    /// </summary>
    [Collection("LinkITConfig")]
    public class CommunicationServiceRetryTests : IDisposable
    {
        private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "retry-" + Guid.NewGuid().ToString("N"))).FullName;

        public CommunicationServiceRetryTests()
        {
            // Points both folders at the temporary root, so whatever the service writes there is
            // removed by Dispose.
            LinkITConfig.Instance.LinkIT.SoapDir = root;
            LinkITConfig.Instance.LinkIT.ResponseDir = root;
            LinkITConfig.Instance.EbXML.NbRetry = 3;
            // A 10 ms wait keeps the three attempts of the 504 test quick.
            LinkITConfig.Instance.EbXML.RetryInterval = 10;
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Sends a document to a listener answering status with body "busy", and returns the
        /// exception thrown and the number of requests received.
        /// </summary>
        private Tuple<Exception, int> Send(int status)
        {
            int port = StandInServer.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            int requests = 0;
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    // The count goes up before the response is written, so by the time the client
                    // sees the last answer the count already includes it.
                    requests++;
                    byte[] body = Encoding.UTF8.GetBytes("busy");
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            LinkITConfig.Instance.EbXML.Url = $"http://localhost:{port}/";
            var doc = new XmlDocument();
            doc.LoadXml("<OTA_PingRS />");
            try
            {
                // GetAwaiter().GetResult() rethrows the task's own exception, not an
                // AggregateException, so the tests can check its exact type.
                Exception thrown = Record.Exception(() => new CommunicationService().SendDocumentWithRetryAsync(doc).GetAwaiter().GetResult());
                return Tuple.Create(thrown, requests);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void GatewayTimeouts_AreTriedNbRetryTimesThenFail()
        {
            var result = Send(504);

            Assert.IsType<TimeoutException>(result.Item1);
            Assert.Equal(3, result.Item2);
        }

        [Fact]
        public void OtherHttpErrors_FailAtTheFirstTry()
        {
            var result = Send(500);

            // IsType needs exactly Exception, not a subclass of it.
            Assert.IsType<Exception>(result.Item1);
            Assert.Equal("busy", result.Item1.Message);
            Assert.Equal(1, result.Item2);
        }
    }
}
