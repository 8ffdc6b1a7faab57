/*
 * Command-line client that asks a remote customer data service to prepare a data export and then
 * saves the resulting file locally. Main prints a banner and parses the arguments into the
 * download specification, credentials and target path. Unless usage text was shown, it then runs
 * DownloadFile. DownloadFile starts a job and polls its state every waitIntervalSeconds until the
 * job leaves Pending or InProcess. It fetches the file from the returned URL only on
 * CompletedSuccess. Any exception, including a bad option value, ends the run with exit code 1 and
 * its message on standard error.
 */
namespace DataDownload
{
	using System;
    using System.IO;
    using System.Net;
    using CommandLineParse;
    using DataDownloadCS.DownloadService;

	class DataDownload 
    {
        /// <summary>
        /// Seconds between job-state polls; it is multiplied by 1000 for Thread.Sleep, so 60 gives
        /// a 60000 ms pause.
        /// </summary>
        private static int waitIntervalSeconds = 60;

        /// <summary>
        /// Filled one field at a time by options and sent as is to StartDownload. Fields no option
        /// sets keep their defaults: for the enums that is the first member, e.g.
        /// FileFormat.AccessXml2003 and LocationDataEnvironment.Staging.
        /// </summary>
        DownloadSpecification specification = new DownloadSpecification();
        private string downloadFilePath;
        
        private string userName;
        private string password;
        
        private TextWriter myStandardOut;
        private TextWriter myStandardError;

        private bool verboseLogging;
        /// <summary>
        /// Set only by PrintHelp. Once it is true, Main skips the download, so an empty argument
        /// list, /help or an unknown option ends the run after the usage text.
        /// </summary>
        private bool helpmode = false;

        [System.STAThreadAttribute()]
		static int Main(string[] args)
		{
			DataDownload client = new DataDownload();

			try
			{
				client.PrintHeader();

				client.ParseArgs(args);

                if (!client.helpmode)
                {
                 
    				client.DownloadFile();
                    client.myStandardOut.WriteLine("Download job has succeeded");
                }
			}
			catch (Exception ex)
			{
				// Only the message is printed, without a stack trace; parse errors and service or
				// network errors all arrive here.
				client.myStandardError.WriteLine(ex.Message);
				client.myStandardOut.WriteLine("Download job has failed");
				
				return 1;
			}

			return 0;
		}

        public DataDownload ( )
        {
            myStandardOut = System.Console.Out;
            myStandardError = System.Console.Error;
            verboseLogging = false;
        }

		private void DownloadFile ( )
		{
			// The parent folder is created before any service call, so a path whose folder cannot
			// be made fails without starting a job.
			DirectoryInfo directory = Directory.GetParent(downloadFilePath);

			if (!directory.Exists)
			{
				try
				{
					Directory.CreateDirectory(directory.FullName);
				}
				catch
				{
					// Any creation error is replaced by this message, so the underlying cause is
					// not reported.
					throw new DownloadClientException("Unable to create directory: '" + downloadFilePath + "'");
				}
			}

			CustomerDataService customerDataService = new CustomerDataService();
			// PreAuthenticate sends the credentials with the first request rather than waiting for
			// an authentication challenge.
			customerDataService.PreAuthenticate = true;
			customerDataService.Credentials = new NetworkCredential(userName,password);

			// The returned job ID is the only handle for the later state and URL calls.
			string jobID = customerDataService.StartDownload(specification);

			if (verboseLogging)
				myStandardOut.WriteLine ( "JobID = '" + jobID + "'");

			JobState state = customerDataService.GetJobState(jobID);

			// There is no upper bound on polls; the loop ends only when the service reports a
			// state other than Pending or InProcess.
			while (IsWaitingState(state))
			{
				if (verboseLogging)
					myStandardOut.WriteLine ( "Waiting: JobState is '" + state.ToString() + "'");

				System.Threading.Thread.Sleep(waitIntervalSeconds*1000);

				state = customerDataService.GetJobState(jobID);
			}

			myStandardOut.WriteLine ( "Final JobState is '" + state.ToString() + "'");

			// Every other final state, including CompletedPartialSuccess and Expired, throws and
			// gives exit code 1.
			if (state == JobState.CompletedSuccess)
			{
				string fileURL = customerDataService.GetDownloadFileURL(jobID);

				if (verboseLogging)
					myStandardOut.WriteLine ( "File URL is '" + fileURL + "'");

				// The .zip suffix is added only when ".zip" appears nowhere in the file name.
				if (specification.Compressed)
				{
					// Examples: "report" becomes "report.zip", "data.zip.bak" is left as is, and
					// because the search is case-sensitive "DATA.ZIP" becomes "DATA.ZIP.zip".
					if (Path.GetFileName(downloadFilePath).IndexOf(".zip") < 0)
						downloadFilePath += ".zip";
				}

				WebClient downloadClient = new WebClient();
				// Reuses the service credentials, so the file request is authenticated the same
				// way as the SOAP calls.
				downloadClient.Credentials = customerDataService.Credentials;
				// WebClient.DownloadFile replaces any existing file at this path.
				downloadClient.DownloadFile(fileURL,downloadFilePath);
			}
			else
				throw new DownloadClientException("Job Failed");
		}

		/// <summary>
		/// Loading is not a waiting state, so a job reported as Loading ends polling and then fails
		/// because it is not CompletedSuccess.
		/// </summary>
		private bool IsWaitingState ( JobState state )
		{
 			switch (state)
			{
				case JobState.Pending:
				case JobState.InProcess:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Options are applied in order, so a repeated option overwrites the earlier value; help
		/// shown here does not stop the later options from being processed.
		/// </summary>
		private void ParseArgs ( string[] args )
		{
			CommandLineOption[] options = CommandLineParser.SplitCommandLine(args);
			if (options.Length <= 0)
			{
			 	PrintHelp();
				return;
			}

			for (int i=0; i<options.Length; i++)
				processOption(options[i]);
		}

		private void processOption ( CommandLineParse.CommandLineOption option )
        {

            // Matching ignores case, and each option has a long name and a one-letter alias. Value
            // options require exactly one value, while flags ignore any values given.
            switch ( option.OptionString.ToLower()) 
            {
				#region user name
				case "username":
				case "u":
    				userName = option.GetSingleStringValue ( );
				break;
					#endregion

				#region password
				case "password":
				case "p":
				    password = option.GetSingleStringValue ( );
				break;
				#endregion

					#region file Path
			    case "filepath":
				case "f":
				    downloadFilePath = option.GetSingleStringValue ( );
				break;
				    #endregion

				#region file format
				case "fileformat":
				case "o":
					SetFileFormat ( option.GetSingleStringValue() );
					break;
				#endregion
			
				#region compressed
				case "compressed":
				case "c":
				    specification.Compressed = true;
				break;
				#endregion

				#region data source
				case "datasource":
				case "d":
				    specification.DataSourceName = option.GetSingleStringValue ( );
				break;
				#endregion

				#region type of entity
				case "entitytype":
				case "t":
				    specification.EntityTypeName = option.GetSingleStringValue ( );
				break;
				#endregion

				#region environment
				case "environment":
				case "e":
					SetDownloadEnvironment ( option.GetSingleStringValue() );
					break;
				#endregion
					
				#region logging
				case "verbose":
				case "v":
					verboseLogging = true;
					break;
				#endregion

				#region help
				case "help":
				case "?":
					PrintHelp();
					break;
				#endregion

				default:
					// Unknown options do not throw. They print the usage text, which sets
					// helpmode, so the download is skipped and the exit code stays 0.
					Console.WriteLine("Invalid option - " + option.OptionString +" - \r\n\r\n");
					PrintHelp();
                    break;
            }
		  }
		
		public void PrintHeader ( ) 
		{
			Console.WriteLine ("\nMapPoint Data Download Service Client, Copyright (C) Example Corporation 1998-2005. All rights reserved.\n");
		}

		private void PrintHelp ( )
		{
			// Setting this flag is what stops Main from downloading after the usage text.
			helpmode = true;
			Console.WriteLine ("DataDownloadCS.exe - ");
			Console.WriteLine("\tUtility to download the points of interest data from the MapPoint Servers.");		
			Console.WriteLine ("\nUsage: \n\tDataDownloadCS.exe <options> <flags>");   
			Console.WriteLine ("\n - OPTIONS - \n");   
			Console.WriteLine ("/userName <username>");
			Console.WriteLine ("\tYour account user name for Customer Services Web site (https://customerservices.example/cscv3/).");
			Console.WriteLine ("/password <password>");
            Console.WriteLine ("\tYour account password for Customer Services Web site (https://customerservices.example/cscv3/).");   
			Console.WriteLine ("/datasource <your data source name>");
			Console.WriteLine ("\tYour points of interest data source name from which you are downloading the data.");    
			Console.WriteLine ("/entitytype <your entity type name>");
			Console.WriteLine ("\tYour entity type name.");
			Console.WriteLine ("/environment <production or staging>");
			Console.WriteLine ("\tIndicates if you want to download the data from production environment or staging environment.");
			Console.WriteLine ("/fileFormat <format of the downloaded file>");
			Console.WriteLine ("\tIndicate the format for the local file. The valid options are: AccessXml2003,AccessXml2002, TabDelimitedTextLatin1, PipeDelimitedTextLatin1, CommaDelimitedTextLatin1, TabDelimitedTextUTF8, PipeDelimitedTextUTF8, CommaDelimitedTextUTF8.");
			Console.WriteLine ("/filePath <local file path to store data>");
			Console.WriteLine ("\tValid local file path to download and store your points of interest data.");   
			Console.WriteLine ("\n - FLAGS - \n");   
			Console.WriteLine ("/Compressed ");
			Console.WriteLine ("\tIndicates that the file should be compressed as a zip file to reduce size.");
			Console.WriteLine ("/Verbose");
			Console.WriteLine ("\tWrites the status on the console while checking the status of the download job.");
		}

		/// <summary>
		/// Accepts "staging" or "service" in any letter case; anything else throws and fails the
		/// run.
		/// </summary>
		private void SetDownloadEnvironment ( string downloadEnvironmentString ) 
		{
			switch (downloadEnvironmentString.ToLower())
			{
				case "staging":
					specification.Environment = LocationDataEnvironment.Staging;
					break;
				case "service":
					specification.Environment = LocationDataEnvironment.Service;
					break;
				default:
					throw new DownloadClientException("Bad Environment option: '" + downloadEnvironmentString + "' : must be 'Staging' or 'Service'");
			}
		}

		/// <summary>
		/// The accepted names are the FileFormat member names compared without case, e.g.
		/// "tabdelimitedtextutf8" selects TabDelimitedTextUTF8; any other string throws.
		/// </summary>
		private void SetFileFormat ( string fileFormatString ) 
		{
			switch (fileFormatString.ToLower())
			{
				case "accessxml2002":
					specification.Format = FileFormat.AccessXml2002;
					break;
				case "accessxml2003":
					specification.Format = FileFormat.AccessXml2003;
					break;
				case "tabdelimitedtextlatin1":
					specification.Format = FileFormat.TabDelimitedTextLatin1;
					break;
				case "tabdelimitedtextutf8":
					specification.Format = FileFormat.TabDelimitedTextUTF8;
					break;
				case "pipedelimitedtextlatin1":
					specification.Format = FileFormat.PipeDelimitedTextLatin1;
					break;
				case "pipedelimitedtextutf8":
					specification.Format = FileFormat.PipeDelimitedTextUTF8;
					break;
				case "commadelimitedtextlatin1":
					specification.Format = FileFormat.CommaDelimitedTextLatin1;
					break;
				case "commadelimitedtextutf8":
					specification.Format = FileFormat.CommaDelimitedTextUTF8;
					break;
				default:
					throw new DownloadClientException("Bad Format option: '" + fileFormatString + "'");
			}


		}

		/// <summary>
		/// Summary description for the DownloadClientException class.
		/// </summary>

		private class DownloadClientException : ApplicationException
		{
			public DownloadClientException ( string message )
				: base (message)
			{;}
		}
	}
}
