using Xunit;

namespace DataDownloadCS.Tests
{
    public class HelpAndErrorTests
    {
        [Theory]
        [InlineData()]
        [InlineData("/?")]
        public void HelpPrintsUsageAndExitsZero(params string[] args)
        {
            Client.Result result = Client.Run(args);

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("Usage:", result.Output);
            Assert.DoesNotContain("Download job has", result.Output);
        }

        [Fact]
        public void UnknownOptionPrintsInvalidOptionAndUsageWithoutDownloading()
        {
            Client.Result result = Client.Run("/bogus", "/userName", "u");

            Assert.Equal(0, result.ExitCode);
            Assert.Contains("Invalid option - bogus -", result.Output);
            Assert.Contains("Usage:", result.Output);
            Assert.DoesNotContain("Download job has", result.Output);
        }

        [Theory]
        [InlineData("Option expected: \"value\"", "value", "/userName", "u")]
        [InlineData("Single value expected for option \"userName\": 0 values supplied", "/userName")]
        [InlineData("Bad Format option: 'Excel'", "/fileFormat", "Excel")]
        [InlineData("Bad Environment option: 'production'", "/environment", "production")]
        public void CommandLineErrorsPrintTheirMessageAndFail(string message, params string[] args)
        {
            Client.Result result = Client.Run(args);

            Assert.Equal(1, result.ExitCode);
            Assert.Contains(message, result.Error);
            Assert.Contains("Download job has failed", result.Output);
        }
    }
}
