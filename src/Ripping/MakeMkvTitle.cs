/*
 * Represents one title found by MakeMKV and rips it into the disc's scratch folder. Parse picks
 * this title's TINFO lines out of the tool's info output into a property map, from which Size and
 * HumanReadableSize are read. Rip runs the tool into a tmp subfolder, moves the result to a fixed
 * name and returns it as a raw video. It skips the tool when that file already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace FilmConverter.Ripping
{
    public class MakeMkvTitle : ITitle
    {
        private MakeMkvTitle(IDiscImage iso, int index, Dictionary<int, string> data, IParameterSource parameters)
        {
            this.iso = iso;
            this.index = index;
            this.data = data;
            this.parameters = parameters;

            targetFolder = scratchDir(iso);
            tempFolder = Path.Combine(targetFolder, "tmp");
        }

        public static MakeMkvTitle Parse(IDiscImage iso, string input, int index, IParameterSource parameters)
        {
            // Each matching line looks like TINFO:index,property,code,"text". The comma after the
            // index keeps title 1 from matching the lines for title 11.
            var regex = new Regex(String.Format(@"TINFO:{0},(?<property>\d+),(?<value>\d+),""(?<text>[^""]*)""", index));
            var data = new Dictionary<int, string>();

            var matches = regex.Matches(input);

            foreach (Match match in matches)
            {
                // Only the quoted text is kept, keyed by property number; a repeated property
                // keeps its last value.
                data[int.Parse(match.Groups["property"].Value)] = match.Groups["text"].Value;
            }

            return new MakeMkvTitle(iso, index, data, parameters);
        }

        public IRawVideo Rip()
        {
            setupDirectories();

            var realPath = getTargetPath();

            // The final file appears only through the move from tmp after the tool has returned,
            // so its presence marks a finished rip.
            if (File.Exists(realPath))
            {
                Console.WriteLine("Skipped ripping title {0}, file already exists", this);
            }
            else
            {
                Console.Write("Ripping title {0} ({1})\t", Index, HumanReadableSize);

                getRawVideo(tempFolder);
                moveFromTemp(realPath, tempFolder);

                Console.WriteLine();
            }

            // A raw video is returned even when the rip was skipped, and it points at the final
            // path.
            return new MkvRawVideo(iso.Name, Index, realPath);
        }

        public int Index
        {
            get { return index; }
        }

        public long Size
        {
            // Property 11 holds the size in bytes and property 10 the readable size; a title
            // without them throws KeyNotFoundException.
            get { return long.Parse(data[11]); }
        }

        public string HumanReadableSize
        {
            get { return data[10]; }
        }

        private void setupDirectories()
        {
            Directory.CreateDirectory(targetFolder);
            Directory.CreateDirectory(tempFolder);
        }

        private void moveFromTemp(string realPath, string tmpFolder)
        {
            var filenames = outputFilenames(tmpFolder);
            foreach (var source in filenames)
            {
                try
                {
                    // MakeMKV may write under either candidate name, so each one is tried and a
                    // missing one is skipped.
                    File.Move(source, realPath);
                }
                catch (FileNotFoundException) { }
            }
        }

        private string scratchDir(IDiscImage iso)
        {
            return Path.Combine(parameters.ScratchPath, iso.Name);
        }

        private void getRawVideo(string tmpFolder)
        {
            var filenames = outputFilenames(tmpFolder);

            // Both candidate names are watched, since it is not known in advance which one the
            // tool will write.
            using (new FileSizeProgressMonitor(filenames, Size))
            {
                var args = String.Format("mkv iso:\"{0}\" {1} \"{2}\" --minlength={3}", iso.Path, Index, tmpFolder, parameters.MinimumLength);
                ProcessHelper.Run(MakeMkvRipper.ExePath, args);
            }
        }

        private IEnumerable<string> outputFilenames(string folder)
        {
            var regex = new Regex(@"\W+");
            // For example, the disc name "My Film (1999)" becomes "My_Film_1999_" and index 3
            // becomes "03", giving My_Film_1999__t03.mkv.
            var simplifiedName = regex.Replace(iso.Name, "_");
            var simplifiedIndex = Index.ToString("D2");

            // Usually we get this output name
            yield return Path.Combine(folder, String.Format("{0}_t{1}.mkv", simplifiedName, simplifiedIndex));

            // Attempt to be smart and recognise unusually-named titles
            yield return Path.Combine(folder, String.Format("title{0}.mkv", simplifiedIndex));
        }

        private string getTargetPath()
        {
            // The final name is always the usual form, even when the rip came out under the
            // title-number name.
            return outputFilenames(targetFolder).First();
        }

        public override string ToString()
        {
            return Index.ToString();
        }

        private readonly string targetFolder, tempFolder;

        private readonly Dictionary<int, string> data;

        private readonly int index;
        private readonly IDiscImage iso;
        private readonly IParameterSource parameters;
    }
}
