// Stand-in for the hotel's central reservation server (an HTNG SOAP endpoint over HTTP POST), so
// that MelviTor can be run and tested here. It is not that server: it serves one hotel, accepts
// one user, holds in memory the pending reservation messages of a folder, and answers from what
// it is sent and what it holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace ReservationServer
{
    class Program
    {
        const string OtaNs = "http://www.opentravel.org/OTA/2003/05";

        static string hotelCode, userName, password;
        static int busy;
        static readonly List<XmlElement> pending = new List<XmlElement>();
        static readonly HashSet<string> acknowledged = new HashSet<string>();

        static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.WriteLine("Usage: ReservationServer.exe port hotelCode userName password pendingDir [-busy N]");
                return 1;
            }
            hotelCode = args[1];
            userName = args[2];
            password = args[3];
            foreach (string file in Directory.GetFiles(args[4], "*.xml").OrderBy(f => f))
            {
                var doc = new XmlDocument();
                doc.Load(file);
                pending.Add(doc.DocumentElement);
            }
            if (args.Length >= 7 && args[5] == "-busy")
            {
                busy = int.Parse(args[6]);
            }

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{args[0]}/");
            listener.Start();
            Console.WriteLine($"Serveur {hotelCode} sur http://localhost:{args[0]}/ : {pending.Count} message(s) en attente, {busy} réponse(s) 504 à venir");
            while (true)
            {
                Handle(listener.GetContext());
            }
        }

        static void Handle(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            if (busy > 0)
            {
                busy--;
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} 504 passerelle occupée");
                Reply(context, 504, "Gateway Timeout");
                return;
            }
            try
            {
                var request = new XmlDocument();
                request.LoadXml(body);
                var ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                ns.AddNamespace("htng", "http://htng.org/1.1/Header/");
                var message = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} {message.Name}");

                string answer;
                if (request.SelectSingleNode("//htng:userName", ns)?.InnerText != userName || request.SelectSingleNode("//htng:password", ns)?.InnerText != password)
                {
                    answer = Error($"Identifiants refusés pour {request.SelectSingleNode("//htng:userName", ns)?.InnerText}");
                }
                else
                {
                    answer = Answer(message);
                }
                Reply(context, 200, "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + answer + "</soap:Body></soap:Envelope>");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"500 {ex.Message}");
                Reply(context, 500, ex.Message);
            }
        }

        static string Answer(XmlElement message)
        {
            switch (message.LocalName)
            {
                case "OTA_HotelGetMsgRQ":
                    string code = First(message, "Message")?.GetAttribute("HotelCode");
                    var messages = pending.Where(m => First(m, "BasicPropertyInfo")?.GetAttribute("HotelCode") == code).ToList();
                    Console.WriteLine($"    {messages.Count} message(s) pour {code}");
                    return $"<OTA_HotelGetMsgRS xmlns=\"{OtaNs}\" Version=\"1.0\"><Success /><Messages>"
                        + string.Concat(messages.Select(m => "<Message>" + m.OuterXml + "</Message>"))
                        + "</Messages></OTA_HotelGetMsgRS>";

                case "OTA_HotelResNotifRQ":
                    string crs = First(message, "UniqueID")?.GetAttribute("ID");
                    XmlElement resa = pending.FirstOrDefault(m => CrsNumbers(m).Contains(crs));
                    if (resa == null || !acknowledged.Add(crs))
                    {
                        Console.WriteLine($"    réservation {crs} non en attente");
                        return $"<OTA_HotelResNotifRS xmlns=\"{OtaNs}\"><Warnings><Warning>Réservation non en attente: {SecurityElement.Escape(crs)}</Warning></Warnings></OTA_HotelResNotifRS>";
                    }
                    if (CrsNumbers(resa).All(acknowledged.Contains))
                    {
                        pending.Remove(resa);
                        acknowledged.ExceptWith(CrsNumbers(resa));
                    }
                    Console.WriteLine($"    réservation {crs} acquittée, numéro PMS {First(message, "HotelReservationID")?.GetAttribute("ResID_Value")}");
                    return $"<OTA_HotelResNotifRS xmlns=\"{OtaNs}\"><Success /></OTA_HotelResNotifRS>";

                case "OTA_HotelRateAmountNotifRQ":
                    if (First(message, "RateAmountMessages")?.GetAttribute("HotelCode") != hotelCode)
                    {
                        return Error($"Hôtel inconnu: {First(message, "RateAmountMessages")?.GetAttribute("HotelCode")}");
                    }
                    foreach (XmlElement update in All(message, "RateAmountMessage"))
                    {
                        XmlElement status = First(update, "StatusApplicationControl"), rate = First(update, "Rate");
                        string amounts = string.Join(", ", All(update, "BaseByGuestAmt").Select(a => $"{a.GetAttribute("NumberOfGuests")} pers. {a.GetAttribute("AmountAfterTax")}"));
                        Console.WriteLine($"    tarif {status.GetAttribute("InvTypeCode")} {status.GetAttribute("RatePlanCode")} du {rate.GetAttribute("Start")} au {rate.GetAttribute("End")}: {amounts}");
                    }
                    return $"<OTA_HotelRateAmountNotifRS xmlns=\"{OtaNs}\"><Success /></OTA_HotelRateAmountNotifRS>";

                case "OTA_HotelInvCountNotifRQ":
                    if (First(message, "Inventories")?.GetAttribute("HotelCode") != hotelCode)
                    {
                        return Error($"Hôtel inconnu: {First(message, "Inventories")?.GetAttribute("HotelCode")}");
                    }
                    foreach (XmlElement update in All(message, "Inventory"))
                    {
                        XmlElement status = First(update, "StatusApplicationControl");
                        Console.WriteLine($"    stock {status.GetAttribute("InvTypeCode")} du {status.GetAttribute("Start")} au {status.GetAttribute("End")}: {First(update, "InvCount")?.GetAttribute("Count")}");
                    }
                    return $"<OTA_HotelInvCountNotifRS xmlns=\"{OtaNs}\"><Success /></OTA_HotelInvCountNotifRS>";

                default:
                    Console.WriteLine("    message non géré");
                    return $"<error xmlns=\"{OtaNs}\">Message non géré: {SecurityElement.Escape(message.Name)}</error>";
            }
        }

        /// <summary>
        /// The CRS confirmation numbers of the reservations of a pending message, as UniqueIDs or
        /// HotelReservationIDs; the message stays pending until each of them is acknowledged.
        /// </summary>
        static IEnumerable<string> CrsNumbers(XmlElement message)
        {
            return message.SelectNodes(".//*[@ID_Context='CrsConfirmNumber']/@ID | .//*[@ResID_SourceContext='CrsConfirmNumber']/@ResID_Value").Cast<XmlNode>().Select(n => n.Value).Distinct();
        }

        static string Error(string text)
        {
            Console.WriteLine($"    erreur: {text}");
            return $"<OTA_ErrorRS xmlns=\"{OtaNs}\" ErrorMessage=\"{SecurityElement.Escape(text)}\" />";
        }

        static IEnumerable<XmlElement> All(XmlElement node, string localName)
        {
            return node.SelectNodes($".//*[local-name()='{localName}']").Cast<XmlElement>();
        }

        static XmlElement First(XmlElement node, string localName)
        {
            return All(node, localName).FirstOrDefault();
        }

        static void Reply(HttpListenerContext context, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
