/*
 * Fetches the software update XML and turns it into product entries. DownloadFile starts an
 * asynchronous download into a file under the user's application data folder. On completion the
 * file is parsed only if no error was reported, and DownloadCompletedEvent is raised either way.
 * Listeners should therefore check ProductInfoList or GetProductInfo rather than assume data
 * arrived. Parsing appends to ProductInfoList, so each completed download adds entries on top of
 * earlier ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using System.Xml;
using System.Xml.Linq;

namespace CALVAVO.ViewModel.SoftwareUpdate
{
    public class SoftwareUpdateClient
    {
        #region Public Properties

        public List<SoftwareProductInfo> ProductInfoList
        {
            get => _productInfoList;
            set => _productInfoList = value;
        }

        public SoftwareProductInfo CurrentProductInfo {get;set;}
        #endregion Public Properties

        #region Private Fields
        
        /// <summary>
        /// Built once in the constructor from the configured or default string; a malformed value
        /// makes the constructor throw UriFormatException.
        /// </summary>
        private Uri _productInfoURL;
        // The appSettings key SoftwareUpdateURL points the check at another server (e.g. the local stand-in).
        private  string _productInfoURLString = System.Configuration.ConfigurationManager.AppSettings["SoftwareUpdateURL"] ?? "https://info.vendor.example/cs/idcplg?IdcService=GET_FILE&dDocName=B_5915810&RevisionSelectionMethod=Latest&allowInterrupt=1";
       
        private readonly string _productInfoFilePath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SoftwareUpdatesInfo.xml");
            
        private MemoryStream _xmlMemoryStream = new MemoryStream();

        #endregion Private Fields

        #region Constructors

        private List<SoftwareProductInfo> _productInfoList =
            new List<SoftwareProductInfo>();

        public SoftwareUpdateClient()
        {
            _productInfoURL = new Uri(_productInfoURLString);
        }
        #endregion Constructors

        #region Public Events

        public event EventHandler DownloadCompletedEvent;
        #endregion Public Events

        /// <summary>
        /// Raises the event synchronously with empty args. It is public, so it can also be raised
        /// without a download.
        /// </summary>
        public void DownloadCompleted()
        {
            DownloadCompletedEvent?.Invoke(this, new EventArgs());
        }

        #region Public Methods
       
        public void DownloadFile()
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.UseDefaultCredentials = true;
                    wc.DownloadFileCompleted += wc_DownloadFileCompleted;
                    // Returns at once. The result arrives later through wc_DownloadFileCompleted,
                    // and exceptions thrown while starting are swallowed by the empty catch.
                    wc.DownloadFileAsync(_productInfoURL, _productInfoFilePath);
                }
            }
            catch (Exception)
            {
            } 
        }

        private void wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // The file is parsed only when no error was reported. The event below fires in
                // both cases.
                ParseSoftwareUpdateFile();
            }
            DownloadCompleted();
        }

        private void ParseSoftwareUpdateFile()
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();

                using (XmlReader reader = XmlReader.Create(_productInfoFilePath))
                {
                    reader.MoveToContent();

                    // Reads the whole root element. Descendants below finds product elements at
                    // any depth under it.
                    XElement rootElement = (XElement)XNode.ReadFrom(reader);

                    foreach (XElement productRoot in rootElement.Descendants("product"))
                    {
                        SoftwareProductInfo productInfo = new SoftwareProductInfo();
                        productInfo.ReadXML(productRoot);
                        // An exception in any product's ReadXML ends parsing silently, keeping
                        // only the products already added.
                        ProductInfoList.Add(productInfo);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public SoftwareProductInfo GetProductInfo(int softwareProductId)
        {
            // Returns the first product with that id, or null. After repeated downloads this is
            // the entry from the earliest parse.
            return _productInfoList.FirstOrDefault(p => p.ProductId == softwareProductId);
        }
        #endregion Public Methods
    }
}
