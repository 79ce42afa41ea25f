/*
 * Encodes a ripped video with the HandBrake command-line tool into a per-disc folder under the
 * target directory. The encode writes into a tmp subfolder, and the result is moved into place
 * only after the tool has produced it. As a result, the existence check that skips titles only
 * ever sees finished files.
 */
using System;
using System.Text;
using System.IO;

namespace FilmConverter
{
    public class HandbrakeEncoder : IEncoder
    {
        public HandbrakeEncoder(string targetDirectory, string outputFormat, string encoder, int qualityFactor, int minLength)
        {
            this.targetDirectory = targetDirectory;
            handbrakePath = resolveHandbrakeCLIPath();
            this.outputFormat = outputFormat;
            this.encoder = encoder;
            this.qualityFactor = qualityFactor;
            this.minLength = minLength;
        }

        /// <summary>
        /// The CLI is expected beside the registered Handbrake.exe. If that program is not
        /// registered, construction throws UnableToResolveAppPathException.
        /// </summary>
        private string resolveHandbrakeCLIPath()
        {
            var path = AppPathHelper.GetAppPath("Handbrake.exe", "Handbrake (Open source video transcoder)");

            var handbrakeFolder = Path.GetDirectoryName(path);
            var cliPath = Path.Combine(handbrakeFolder, "HandBrakeCLI.exe");

            return cliPath;
        }

        public void Encode(IRawVideo raw)
        {
            // For example, title 3 with format mkv gives 3.mkv inside the folder named after the
            // disc.
            var filename = string.Format("{0}.{1}", raw.Title, outputFormat);
            var outputDir = Path.Combine(targetDirectory, raw.Name);
            var outputFile = Path.Combine(outputDir, filename);

            Directory.CreateDirectory(outputDir);

            if (File.Exists(outputFile))
            {
                Console.WriteLine("Skipped encoding title {0}, file already exists", raw.Title);
                return;
            }

            Console.Write("Encoding title {0}.", raw.Title);

            var tempdir = Path.Combine(outputDir, "tmp");
            Directory.CreateDirectory(tempdir);

            try
            {
                var outputPath = Path.Combine(tempdir, filename);

                encode(raw, outputPath);

                // A missing output file is treated as a title that HandBrake could not encode.
                if (File.Exists(outputPath))
                {
                    File.Move(outputPath, outputFile);
                }   
                else
                {
                    Console.WriteLine("\nUnable to encode, title {0} is invalid", raw.Title);
                }
            }
            finally
            {
                try
                {
                    // The blank line ends the row of progress dots. Directory.Delete is not
                    // recursive, and any failure it raises, such as on a non-empty folder, is
                    // ignored.
                    Console.WriteLine();
                    Directory.Delete(tempdir);
                }
                catch (Exception) { }
            }
        }

        private void encode(IRawVideo raw, string targetPath)
        {
            // Progress compares the output's growing size with the size of the input, so the bar
            // only approximates how far the encode has got.
            using (new FileSizeProgressMonitor(new[] { targetPath }, raw.Size))
            {
                // Audio tracks 1 to 10 are copied without re-encoding and subtitle tracks 1 to 10
                // are kept. --min-duration takes the same number of seconds as the minimum title
                // length.
                var args = string.Format("-i \"{0}\" -o \"{1}\" --min-duration {2} --format {3} --encoder {4} -q {5} "
                    + "--audio 1,2,3,4,5,6,7,8,9,10 --aencoder copy "
                    + "--subtitle 1,2,3,4,5,6,7,8,9,10 "
                    + "--loose-anamorphic",
                    raw.Path, targetPath, minLength, outputFormat, encoder, qualityFactor);

                ProcessHelper.Run(handbrakePath, args);
            }
        }

        private string targetDirectory;
        private string handbrakePath;
        private string outputFormat;
        private string encoder;
        private int qualityFactor;
        private int minLength;
    }
}
