/*
 * Starts external programs and blocks until they exit, turning any nonzero exit code into an
 * exception. RunWithOutput captures both output streams, while Run leaves them alone and hides the
 * window.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace FilmConverter
{
  public static class ProcessHelper
  {
    public static string RunWithOutput(string path, string arguments)
    {
      using (var process = Process.Start(makeInfo(path, arguments, true)))
      {
        // Standard output is read to its end before standard error, and the two come back joined
        // with output first.
        var output = process.StandardOutput.ReadToEnd();
        var error = process.StandardError.ReadToEnd();

        waitForExit(path, process);

        return output + error;
      }
    }

    public static void Run(string path, string arguments)
    {
      using (var process = Process.Start(makeInfo(path, arguments, false)))
      {
        waitForExit(path, process);
      }
    }

    static void waitForExit(string path, Process p)
    {
      p.WaitForExit();

      // A nonzero code throws, and the message names only the program file, e.g. 'tool' for a path
      // of C:\bin\tool.exe.
      if (p.ExitCode != 0)
        throw new Exception(string.Format("'{0}' exited with error", Path.GetFileNameWithoutExtension(path)));
    }

    static ProcessStartInfo makeInfo(string path, string arguments, bool withOutput)
    {
      var processInfo = new ProcessStartInfo(path);
      processInfo.Arguments = arguments;

      if (withOutput)
      {
        // Redirecting the streams requires UseShellExecute to be false.
        processInfo.UseShellExecute = false;
        processInfo.RedirectStandardOutput = true;
        processInfo.RedirectStandardError = true;
        processInfo.CreateNoWindow = true;

        return processInfo;
      }

      processInfo.CreateNoWindow = false;
      processInfo.WindowStyle = ProcessWindowStyle.Hidden;
      return processInfo;
    }
  }
}
