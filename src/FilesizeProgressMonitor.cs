/*
 * Draws a 40-dot console progress bar for a long external job by polling the size of its output
 * file on a separate thread. The constructor starts the thread and Dispose stops it, so callers
 * wrap the job in a using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace FilmConverter
{
    public class FileSizeProgressMonitor : IDisposable
    {
        private const int progressBarSize = 40;

        public FileSizeProgressMonitor(IEnumerable<string> paths, long sizeInBytes)
        {
            this.paths = paths;
            targetSize = sizeInBytes;
            progressPrinted = 0;

            thread = new Thread(run);
            thread.Start();
        }

        public void Dispose()
        {
            if (thread != null)
            {
                thread.Abort();
                thread = null;
            }
        }

        private void run()
        {
            while (true)
            {
                Thread.Sleep(500);

                foreach (var path in paths)
                {
                    // A file that has not been created yet throws FileNotFoundException, which is
                    // an IOException, so it is skipped until the next poll.
                    try
                    {
                        var currentLength = new FileInfo(path).Length;
                        // Progress is the ratio of the current file size to the expected size; for
                        // example, 500 of 1,000 bytes gives 0.5.
                        var currentProgress = (decimal)currentLength / (decimal)targetSize;

                        print(currentProgress);
                    }
                    catch (IOException)
                    {
                        // Ignore
                    }
                }
            }
        }

        private void print(decimal progress)
        {
            // A progress of 0.5 times 40 gives 20 dots. Because progressPrinted only grows, the
            // bar never shrinks, and only the dots not yet shown are written.
            var progressToPrint = (int)(progress * progressBarSize);

            while (progressPrinted < progressToPrint)
            {
                Console.Write(".");
                progressPrinted++;
            }
        }

        private readonly IEnumerable<string> paths;
        private readonly long targetSize;
        private int progressPrinted;
        private Thread thread;
    }
}
