/*
 * Asks MakeMKV's console tool for the titles on an ISO image, wraps each one as a MakeMkvTitle,
 * and later clears the disc's scratch folder. Constructing a ripper also sets the static ExePath
 * that MakeMkvTitle uses to rip, so a ripper must exist before any title is ripped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using FilmConverter.Ripping;

namespace FilmConverter
{
    public class MakeMkvRipper : IRipper
    {
        public MakeMkvRipper(IParameterSource parameters)
        {
            this.parameters = parameters;
            ExePath = AppPathHelper.GetAppPath("makemkvcon.exe", "MakeMKV");
        }

        public IEnumerable<ITitle> GetTitles(IDiscImage iso)
        {
            // The tool runs here, when GetTitles is called, while the titles themselves are parsed
            // lazily as the result is enumerated.
            var output = ProcessHelper.RunWithOutput(ExePath, String.Format("-r info iso:\"{0}\" --minlength={1}", iso.Path, parameters.MinimumLength));
            return parseMetadata(iso, output);
        }

        private IEnumerable<MakeMkvTitle> parseMetadata(IDiscImage iso, string output)
        {
            var countRegex = new Regex(@"TCOUNT:(\d+)", RegexOptions.Multiline);
            var countMatch = countRegex.Match(output);

            // If the output has no TCOUNT line, int.Parse receives an empty string and throws once
            // enumeration starts.
            var count = int.Parse(countMatch.Groups[1].Value);

            for (var i = 0; i < count; i++)
            {
                yield return MakeMkvTitle.Parse(iso, output, i, parameters);
            }
        }

        public static string ExePath { get; private set; }

        public void Cleanup(IDiscImage iso)
        {
            // Removes the disc's whole scratch folder, including finished rips; a disc with no
            // ripped title never made one.
            if (Directory.Exists(scratchDir(iso)))
                Directory.Delete(scratchDir(iso), true);
        }

        /// <summary>
        /// This must match MakeMkvTitle's scratch folder, ScratchPath joined with the disc name,
        /// for Cleanup to remove its rips.
        /// </summary>
        private string scratchDir(IDiscImage iso)
        {
            return Path.Combine(parameters.ScratchPath, iso.Name);
        }

        private readonly IParameterSource parameters;
    }
}
