/*
 * Holds the command-line options parsed by the CommandLine library and presents them through
 * IParameterSource, where each input folder is widened into the ISO files it holds. Options that
 * are left out take the defaults given in their attributes, such as a 5-second minimum title
 * length, mkv output, the x264 encoder and quality 20.
 */
using CommandLine;
using System.Collections.Generic;
using System.IO;

namespace FilmConverter
{
    public class CLIParameters : IParameterSource
    {
        [Option('i', "input", Required = true, HelpText = "One or more paths separated by spaces. Each path can either be for an ISO file, or a folder containing ISO files.")]
        public IEnumerable<string> ImagePaths { get; set; }

        /// <summary>
        /// This interface view is lazy: folders are checked and listed each time it is enumerated,
        /// not when the command line is parsed.
        /// </summary>
        IEnumerable<string> IParameterSource.ImagePaths 
        { 
            get
            {
                foreach (var path in ImagePaths)
                {
                    if (Directory.Exists(path))
                    {
                        // Only the folder's top level is searched; subfolders are not scanned.
                        foreach (var file in Directory.EnumerateFiles(path, "*.iso"))
                        {
                            yield return file;
                        }
                    }
                    else
                    {
                        // Any path that is not an existing folder is passed on unchanged, whether
                        // or not a file exists there.
                        yield return path;
                    }
                }
            }
        }

        [Option('s', "scratch", Default="C:\\Scratch", HelpText="Path to use as scratch folder for large temporary files.")]
        public string ScratchPath { get; set; }

        [Option('m', "minLength", Default=5, HelpText="The minimum length of titles in seconds. Titles below this length will be ignored.")]
        public int MinimumLength { get; set; }

        [Option('o', "output", Required=true, HelpText="The directory to output final files to. Subfolders will be created for each disc.")]
        public string TargetDirectory { get; set; }

        [Option('f', "format", Default="mkv", HelpText="The container format to output to. Supports any values that Handbrake supports (at time of writing: mkv/mp4).")]
        public string OutputFormat { get; set; }

        [Option('e', "encoder", Default="x264", HelpText="The video codec to use. Supports any values that Handbrake supports (at time of writing: x264/ffmpeg4/ffmpeg2/theora).")]
        public string OutputEncoder { get; set; }

        [Option('q', "quality", Default = 20, HelpText="Video quality. See https://trac.handbrake.fr/wiki/ConstantQuality")]
        public int OutputQuality { get; set; }
    }
}
