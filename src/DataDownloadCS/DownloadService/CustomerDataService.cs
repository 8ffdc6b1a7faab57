/*
 * SOAP client proxy for a remote customer data service, plus the specification types it sends.
 * Each operation has a synchronous method that passes its name and arguments to Invoke and casts
 * the first result element. It also has a Begin/End pair that does the same through BeginInvoke
 * and EndInvoke. Downloads use StartDownload, then GetJobState and GetDownloadFileURL, keyed by
 * the returned job ID. Uploads use StartUpload, then UploadData calls, then FinishUpload with the
 * same ID. Url, Credentials and PreAuthenticate come from the SoapHttpClientProtocol base and must
 * be set before a call.
 */
namespace DataDownloadCS.DownloadService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Messages use document/literal wrapped SOAP in the namespace named by these attributes, so
    /// changing the binding, action or namespace strings changes what goes on the wire.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CustomerDataServiceSoap", Namespace="http://s.mappoint.net/mappoint-30/")]
    public class CustomerDataService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Every new instance points at the endpoint of the appSettings entry
        /// "DataDownloadCS.DownloadService.CustomerDataService" when the config file has it, else
        /// at this fixed endpoint. Set Url after construction to target another host.
        /// </summary>
        public CustomerDataService() {
            string urlSetting = System.Configuration.ConfigurationManager.AppSettings["DataDownloadCS.DownloadService.CustomerDataService"];
            // The check is for null only, so an entry that is present but empty is still used as
            // the Url.
            if ((urlSetting != null)) {
                this.Url = urlSetting;
            }
            else {
                this.Url = "https://dataservice.example/CustomerData-30/CustomerDataService.asmx";
            }
        }

        /// <summary>
        /// Invoke looks up this method's SOAP attribute by the name string it is given, so that
        /// string must equal the method name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/StartUpload", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string StartUpload(UploadSpecification specification) {
            object[] results = this.Invoke("StartUpload", new object[] {
                        specification});
            // The service's return value is element 0 of the results; a null reply passes through
            // as null.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Returns without blocking. Passing the IAsyncResult to EndStartUpload yields the job ID
        /// or rethrows a call failure.
        /// </summary>
        public System.IAsyncResult BeginStartUpload(UploadSpecification specification, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("StartUpload", new object[] {
                        specification}, callback, asyncState);
        }
        
        public string EndStartUpload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/UploadData", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long UploadData(string jobID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] buffer, long bytesPreviouslyUploaded) {
            object[] results = this.Invoke("UploadData", new object[] {
                        jobID,
                        buffer,
                        bytesPreviouslyUploaded});
            return ((long)(results[0]));
        }
        
        public System.IAsyncResult BeginUploadData(string jobID, byte[] buffer, long bytesPreviouslyUploaded, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadData", new object[] {
                        jobID,
                        buffer,
                        bytesPreviouslyUploaded}, callback, asyncState);
        }
        
        public long EndUploadData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((long)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/FinishUpload", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void FinishUpload(string jobID, long totalFileSize) {
            this.Invoke("FinishUpload", new object[] {
                        jobID,
                        totalFileSize});
        }
        
        public System.IAsyncResult BeginFinishUpload(string jobID, long totalFileSize, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("FinishUpload", new object[] {
                        jobID,
                        totalFileSize}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the matching BeginFinishUpload call completes, then rethrows any fault it
        /// raised.
        /// </summary>
        public void EndFinishUpload(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetJobState", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public JobState GetJobState(string jobID) {
            object[] results = this.Invoke("GetJobState", new object[] {
                        jobID});
            return ((JobState)(results[0]));
        }
        
        public System.IAsyncResult BeginGetJobState(string jobID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetJobState", new object[] {
                        jobID}, callback, asyncState);
        }
        
        public JobState EndGetJobState(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((JobState)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/StartDownload", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string StartDownload(DownloadSpecification specification) {
            object[] results = this.Invoke("StartDownload", new object[] {
                        specification});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginStartDownload(DownloadSpecification specification, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("StartDownload", new object[] {
                        specification}, callback, asyncState);
        }
        
        public string EndStartDownload(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetDownloadFileURL", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetDownloadFileURL(string jobID) {
            object[] results = this.Invoke("GetDownloadFileURL", new object[] {
                        jobID});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetDownloadFileURL(string jobID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetDownloadFileURL", new object[] {
                        jobID}, callback, asyncState);
        }
        
        public string EndGetDownloadFileURL(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
    
    /// <summary>
    /// XmlSerializer writes each public field as an element of the same name in the stated
    /// namespace, so renaming a field changes the request.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class UploadSpecification {
        
        public string DataSourceName;
        
        public string EntityTypeName;
        
        public LocationDataEnvironment Environment;
        
        public bool RejectAmbiguousGeocodes;
        
        public GeocodingLevel MaximumGeocodingLevel;
        
        public bool IsPolygon;
    }
    
    /// <summary>
    /// Built by the command-line client from its options. When Compressed is set, the client also
    /// adds a .zip suffix to the local file name if none is present.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class DownloadSpecification {
        
        public string DataSourceName;
        
        public string EntityTypeName;
        
        public LocationDataEnvironment Environment;
        
        public FileFormat Format;
        
        public bool Compressed;
    }
}
