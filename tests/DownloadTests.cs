using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace DataDownloadCS.Tests
{
    public class DownloadTests
    {
        static readonly string[] SampleLines = File.ReadAllLines(Path.Combine(Service.DataFolder, "Staging", "Sample", "Stores.txt"), Encoding.UTF8);

        [Fact]
        public void DownloadsTheSampleAsDelimitedText()
        {
            File.Delete("out/stores.txt");

            Client.Result result = Service.Download("/datasource", "Sample", "/entitytype", "Stores", "/fileFormat", "PipeDelimitedTextLatin1", "/filePath", "out/stores.txt");

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("Download job has succeeded", result.Output);
            Assert.Equal(SampleLines.Select(line => line.Replace('\t', '|')), File.ReadAllLines("out/stores.txt", Encoding.GetEncoding("iso-8859-1")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StatusLinesAppearOnlyWhenVerbose(bool verbose)
        {
            Client.Result result = verbose
                ? Service.Download("/d", "Sample", "/t", "Stores", "/f", "out/verbose.xml", "/v")
                : Service.Download("/d", "Sample", "/t", "Stores", "/f", "out/verbose.xml");

            Assert.Equal(0, result.ExitCode);
            Assert.Equal(verbose, result.Output.Contains("JobID = '"));
            Assert.Equal(verbose, result.Output.Contains("File URL is '"));
        }

        [Theory]
        [InlineData("out")]
        [InlineData("out/a.zip.d")]
        public void CompressedDownloadIsAZipHoldingTheXmlOfTheRows(string folder)
        {
            File.Delete(folder + "/stores.xml.zip");

            Client.Result result = Service.Download("/d", "Sample", "/t", "Stores", "/o", "AccessXml2002", "/f", folder + "/stores.xml", "/compressed");

            Assert.Equal(0, result.ExitCode);
            using (ZipArchive zip = ZipFile.OpenRead(folder + "/stores.xml.zip"))
            {
                XElement root = XElement.Load(zip.Entries.Single().Open());
                string[] fields = SampleLines[0].Split('\t');
                Assert.Equal(SampleLines.Skip(1), root.Elements("Stores").Select(record => string.Join("\t", fields.Select(field => (string)record.Element(field)))));
            }
        }

        [Fact]
        public void AMissingDataSourceEndsTheJobInFailure()
        {
            Client.Result result = Service.Download("/d", "NoSuchSource", "/t", "Stores", "/f", "out/none.xml");

            Assert.Equal(1, result.ExitCode);
            Assert.Contains("Final JobState is 'CompletedFailure'", result.Output);
            Assert.Contains("Job Failed", result.Error);
            Assert.Contains("Download job has failed", result.Output);
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            Client.Result result = Service.Download("/p", "wrong", "/d", "Sample", "/t", "Stores", "/f", "out/refused.xml");

            Assert.Equal(1, result.ExitCode);
            // Mono leaves the status code out of this message: "The request failed with HTTP status {0}: {1}."
            Assert.Contains("The request failed with HTTP status", result.Error);
            Assert.Contains("Download job has failed", result.Output);
            Assert.False(File.Exists("out/refused.xml"));
        }
    }
}
