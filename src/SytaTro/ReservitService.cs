/*
 * Loads an XML file from disk and classifies it by its root element name as a rate notification,
 * an inventory notification or unknown. Load records that class in objectType, passes the class
 * and the parsed document to a caller-supplied factory, and returns whatever the factory builds.
 * Callers read objectType after Load to decide how to treat the returned model.
 */
using log4net;
using System;
using System.IO;
using System.Xml;

namespace SytaTro
{

    public class ReservitService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ReservitService));

        public FileInfo fileInfo { get; set; }
        /// <summary>
        /// Stays Unknow after the filename constructor until Load sets it.
        /// </summary>
        public ZalvarenObjectType objectType { get; private set; }


        public ReservitService(string filename)
        {
            this.fileInfo = new FileInfo(filename);
            this.objectType = ZalvarenObjectType.Unknow;
        }

        /// <summary>
        /// Leaves fileInfo null, so it must be assigned before Load is called.
        /// </summary>
        public ReservitService()
        {
            this.fileInfo = null;
        }

        private ZalvarenObjectType DetectAction(XmlDocument doc)
        {
            if (doc != null && doc.DocumentElement != null)
            {
                string objectFromRootName = doc.DocumentElement.Name;
                // The comparison uses the qualified Name, so a root written with a prefix such as
                // ota:OTA_HotelRateAmountNotifRQ is classed as Unknow.
                if (objectFromRootName == "OTA_HotelRateAmountNotifRQ")
                {
                    return ZalvarenObjectType.Rate;
                }

                if (objectFromRootName == "OTA_HotelInvCountNotifRQ")
                {
                    return ZalvarenObjectType.Inventory;
                }
            }
            return ZalvarenObjectType.Unknow;
        }

        public object Load( Func<ZalvarenObjectType, XmlDocument, object> modelCreator )
        {
            LogHelper.LogInfoFormat( log, "Chargement du fichier <{0}>", this.fileInfo.FullName );
            // A missing file throws before any parsing.
            if (this.fileInfo.Exists == false)
            {
                throw new Exception(string.Format("Fichier non trouvé <{0}>", this.fileInfo.FullName));
            }

            XmlDocument doc = XmlHelper.LoadFileToXmlDocument(this.fileInfo);
            ZalvarenObjectType act = DetectAction(doc);
            LogHelper.LogInfoFormat(log, "Action <{0}>", act.ToString());
            // Set before the factory runs, so it holds the detected class even if the factory
            // throws.
            this.objectType = act;
            return modelCreator.Invoke(act, doc);
        }
    }
}
