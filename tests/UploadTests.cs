using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DataDownloadCS.DownloadService;
using Xunit;

namespace DataDownloadCS.Tests
{
    public class UploadTests
    {
        [Fact]
        public void UploadedRowsAreDownloadedAgain()
        {
            string[] lines = { "ID\tName", "7\tLakeside", "8\t\u00c5sa Market" };
            byte[] file = Encoding.UTF8.GetBytes(string.Join("\n", lines) + "\n");
            CustomerDataService service = new CustomerDataService();
            service.Url = Service.Url;
            service.Credentials = new NetworkCredential(Service.UserName, Service.Password);

            string jobID = service.StartUpload(new UploadSpecification { DataSourceName = "Uploaded", EntityTypeName = "Shops", Environment = LocationDataEnvironment.Service });
            long held = service.UploadData(jobID, file.Take(12).ToArray(), 0);
            Assert.Equal(file.Length, service.UploadData(jobID, file.Skip(12).ToArray(), held));
            service.FinishUpload(jobID, file.Length);
            JobState state;
            do
                state = service.GetJobState(jobID);
            while (state == JobState.Pending || state == JobState.InProcess);
            Assert.Equal(JobState.CompletedSuccess, state);

            Client.Result result = Service.Download("/e", "Service", "/d", "Uploaded", "/t", "Shops", "/o", "TabDelimitedTextUTF8", "/f", "out/shops.txt");

            Assert.Equal(0, result.ExitCode);
            Assert.Equal(lines, File.ReadAllLines("out/shops.txt", Encoding.UTF8));
        }
    }
}
