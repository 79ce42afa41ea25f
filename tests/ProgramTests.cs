using System.Diagnostics;
using System.IO;
using Xunit;

namespace FilmConverter.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void MissingOutputOptionIsReportedAndNoWorkStarts()
        {
            var folder = TempFolder.Create();

            var output = run(string.Format("-i \"{0}\" -s \"{1}\"", folder, Path.Combine(folder, "scratch")));

            Assert.Contains("Required option 'o, output' is missing.", output);
            Assert.DoesNotContain("Processing", output);
        }

        /// <summary>
        /// Runs the built FilmConverter.exe under mono as a user would and returns what it printed.
        /// </summary>
        static string run(string arguments)
        {
            var info = new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "FilmConverter.exe"), arguments));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return output;
            }
        }
    }
}
