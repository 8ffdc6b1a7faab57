// A small working stand-in for the customer data service, which cannot be had here. It answers the
// SOAP calls of the client's CustomerDataService proxy over HttpListener, for one account (a plain
// stand-in for the service's sign-in), and exports and loads the entity data that it keeps in a data folder:
// <data folder>/<environment>/<data source>/<entity type>.txt, tab-delimited UTF-8 text with a header row.
namespace CustomerDataServiceStandIn
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Serialization;
    using DataDownloadCS.DownloadService;

    public class CustomerDataServiceStandIn
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private class Job
        {
            public volatile JobState State = JobState.Pending;
            public MemoryStream Data = new MemoryStream();
            public UploadSpecification Upload;
            public Task Work;
        }

        private HttpListener listener = new HttpListener();
        private string account;
        private string dataFolder;
        private ConcurrentDictionary<string, Job> jobs = new ConcurrentDictionary<string, Job>();
        // XmlSerializer caches none made with an XmlRootAttribute, so each is made once here.
        private static ConcurrentDictionary<(Type, string, string), XmlSerializer> serializers = new ConcurrentDictionary<(Type, string, string), XmlSerializer>();

        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("Usage: CustomerDataService.exe <prefix, such as http://localhost:8080/> <user name> <password> <data folder>");
                return 1;
            }
            new CustomerDataServiceStandIn(args[0], args[1], args[2], args[3]).Start();
            Console.WriteLine("Stand-in for the customer data service listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public CustomerDataServiceStandIn(string prefix, string userName, string password, string dataFolder)
        {
            listener.Prefixes.Add(prefix);
            account = userName + ":" + password;
            this.dataFolder = dataFolder;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    Task.Run(() => Answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            // One request a connection: under Mono, a request sent on a kept-alive connection is
            // now and then lost ("ReceiveFailure", "The socket has been shut down").
            response.KeepAlive = false;
            using (response)
            {
                if (!SignedIn(context.Request.Headers["Authorization"]))
                {
                    context.Request.InputStream.CopyTo(Stream.Null);
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"customer data service stand-in\"");
                    return;
                }
                if (context.Request.HttpMethod == "GET")
                {
                    // The download URL that GetDownloadFileURL hands out: /files/<job ID>.
                    Job job;
                    string jobID = context.Request.Url.AbsolutePath.Substring("/files/".Length);
                    if (!jobs.TryGetValue(jobID, out job) || job.State != JobState.CompletedSuccess)
                    {
                        response.StatusCode = 404;
                        return;
                    }
                    job.Data.WriteTo(response.OutputStream);
                    return;
                }
                response.ContentType = "text/xml; charset=utf-8";
                XmlWriter writer = XmlWriter.Create(response.OutputStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
                writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                writer.WriteStartElement("soap", "Body", SoapNamespace);
                try
                {
                    XmlDocument request = new XmlDocument();
                    request.Load(context.Request.InputStream);
                    XmlElement call = (XmlElement)request.SelectSingleNode("/*/*[local-name()='Body']/*");
                    string result = Call(call, context.Request.Url.GetLeftPart(UriPartial.Authority));
                    writer.WriteStartElement(call.LocalName + "Response", call.NamespaceURI);
                    if (result != null)
                        writer.WriteElementString(call.LocalName + "Result", call.NamespaceURI, result);
                    writer.WriteEndElement();
                }
                catch (Exception ex)
                {
                    response.StatusCode = 500;
                    writer.WriteStartElement("soap", "Fault", SoapNamespace);
                    writer.WriteElementString("faultcode", "soap:Server");
                    writer.WriteElementString("faultstring", ex.Message);
                    writer.WriteElementString("detail", "");
                    writer.WriteEndElement();
                }
                writer.Close();
            }
        }

        private bool SignedIn(string authorization)
        {
            try
            {
                return authorization != null && authorization.StartsWith("Basic ")
                    && Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))) == account;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the operation named by the body's element and returns its result as text, or null
        /// for an operation that returns nothing.
        /// </summary>
        private string Call(XmlElement call, string host)
        {
            switch (call.LocalName)
            {
                case "StartDownload":
                    DownloadSpecification specification = Read<DownloadSpecification>(call, "specification");
                    Job download = new Job();
                    string jobID = Add(download);
                    Run(download, () => Export(download, specification));
                    return jobID;

                case "StartUpload":
                    return Add(new Job { State = JobState.Loading, Upload = Read<UploadSpecification>(call, "specification") });

                case "UploadData":
                    Job receiving = FindUpload(call);
                    byte[] buffer = Read<byte[]>(call, "buffer");
                    lock (receiving)
                    {
                        receiving.Data.Position = Read<long>(call, "bytesPreviouslyUploaded");
                        receiving.Data.Write(buffer, 0, buffer.Length);
                        return receiving.Data.Length.ToString();
                    }

                case "FinishUpload":
                    Job finished = FindUpload(call);
                    long totalFileSize = Read<long>(call, "totalFileSize");
                    Run(finished, () => Load(finished, totalFileSize));
                    return null;

                case "GetJobState":
                    Job job = FindJob(call);
                    // Answers once the job has ended or a second has passed, so that a client that
                    // polls once a minute seldom waits for a job this small.
                    if (job.Work != null)
                        job.Work.Wait(1000);
                    return job.State.ToString();

                case "GetDownloadFileURL":
                    if (FindJob(call).State != JobState.CompletedSuccess)
                        throw new InvalidOperationException("The job has not completed successfully");
                    return host + "/files/" + Read<string>(call, "jobID");

                default:
                    throw new NotSupportedException("Unknown operation: " + call.LocalName);
            }
        }

        private static T Read<T>(XmlElement call, string parameter)
        {
            XmlNode element = call.SelectSingleNode("*[local-name()='" + parameter + "']");
            XmlSerializer serializer = serializers.GetOrAdd((typeof(T), parameter, call.NamespaceURI),
                key => new XmlSerializer(key.Item1, new XmlRootAttribute(key.Item2) { Namespace = key.Item3 }));
            return (T)serializer.Deserialize(new XmlNodeReader(element));
        }

        private string Add(Job job)
        {
            string jobID = Guid.NewGuid().ToString();
            jobs[jobID] = job;
            return jobID;
        }

        private Job FindJob(XmlElement call)
        {
            Job job;
            if (!jobs.TryGetValue(Read<string>(call, "jobID"), out job))
                throw new ArgumentException("Unknown job ID");
            return job;
        }

        private Job FindUpload(XmlElement call)
        {
            Job job = FindJob(call);
            if (job.Upload == null || job.State != JobState.Loading)
                throw new InvalidOperationException("The job is not an upload that is still loading");
            return job;
        }

        private void Run(Job job, Action work)
        {
            job.State = JobState.Pending;
            job.Work = Task.Run(() =>
            {
                job.State = JobState.InProcess;
                try
                {
                    work();
                    job.State = JobState.CompletedSuccess;
                }
                catch (Exception)
                {
                    job.State = JobState.CompletedFailure;
                }
            });
        }

        private string EntityFile(LocationDataEnvironment environment, string dataSourceName, string entityTypeName)
        {
            return Path.Combine(dataFolder, environment.ToString(), dataSourceName, entityTypeName + ".txt");
        }

        /// <summary>
        /// Keeps the uploaded file as the data of its entity type, rows as given: geocoding is
        /// beyond a stand-in.
        /// </summary>
        private void Load(Job job, long totalFileSize)
        {
            if (job.Data.Length != totalFileSize)
                throw new InvalidDataException("totalFileSize differs from the bytes uploaded");
            string file = EntityFile(job.Upload.Environment, job.Upload.DataSourceName, job.Upload.EntityTypeName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, job.Data.ToArray());
        }

        private void Export(Job job, DownloadSpecification specification)
        {
            string[] lines = File.ReadAllLines(EntityFile(specification.Environment, specification.DataSourceName, specification.EntityTypeName), Encoding.UTF8)
                .Where(line => line.Length > 0).ToArray();
            string format = specification.Format.ToString();
            string fileName = specification.EntityTypeName;
            byte[] file;
            if (format.StartsWith("AccessXml"))
            {
                // A root holding one element per record, one child per field.
                string[] fields = lines[0].Split('\t').Select(XmlConvert.EncodeLocalName).ToArray();
                string record = XmlConvert.EncodeLocalName(specification.EntityTypeName);
                MemoryStream xml = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { Indent = true }))
                {
                    writer.WriteStartElement("dataroot");
                    foreach (string line in lines.Skip(1))
                    {
                        string[] values = line.Split('\t');
                        writer.WriteStartElement(record);
                        for (int i = 0; i < fields.Length; i++)
                            writer.WriteElementString(fields[i], i < values.Length ? values[i] : "");
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                file = xml.ToArray();
                fileName += ".xml";
            }
            else
            {
                string delimiter = format.StartsWith("Tab") ? "\t" : format.StartsWith("Pipe") ? "|" : ",";
                Encoding encoding = format.EndsWith("UTF8") ? new UTF8Encoding(false) : Encoding.GetEncoding("iso-8859-1");
                file = encoding.GetBytes(string.Concat(lines.Select(line => line.Replace("\t", delimiter) + "\r\n")));
                fileName += ".txt";
            }
            if (specification.Compressed)
            {
                using (ZipArchive zip = new ZipArchive(job.Data, ZipArchiveMode.Create, true))
                using (Stream entry = zip.CreateEntry(fileName).Open())
                    entry.Write(file, 0, file.Length);
            }
            else
                job.Data.Write(file, 0, file.Length);
        }
    }
}
