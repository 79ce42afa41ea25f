/*
 * End-to-end tests that start the built FilmConverter.exe under mono as a separate process. Each
 * test gives Mono its own registry folder through MONO_REGISTRY_PATH, so registry state never
 * leaks between tests. The tests check the message for a missing required option and a full run
 * that builds disc images with ffmpeg and genisoimage, converts them and skips them on rerun. They
 * also check the error reported when no app paths are registered.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace FilmConverter.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The executable is expected beside the test assembly in the build output folder.
        /// </summary>
        static readonly string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FilmConverter.exe");
        /// <summary>
        /// Four levels up from the output folder, then into stubs.
        /// </summary>
        static readonly string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs"));

        [Fact]
        public void MissingOutputOptionIsReportedAndNoWorkStarts()
        {
            var folder = TempFolder.Create();

            // The -o option is left out, so the parser should stop before any processing.
            var result = run(string.Format("-i \"{0}\" -s \"{1}\"", folder, Path.Combine(folder, "scratch")), Path.Combine(folder, "registry"));

            Assert.Contains("Required option 'o, output' is missing.", result.Output);
            Assert.DoesNotContain("Processing", result.Output);
        }

        [Fact]
        public void ConvertsEachLongEnoughTitleThenSkipsTheDiscOnRerun()
        {
            var folder = TempFolder.Create();
            var registry = Path.Combine(folder, "registry");
            // The register script fills this test's registry before the converter runs, and it
            // must exit with 0.
            Assert.Equal(0, start(Path.Combine(stubs, "register"), "", registry).ExitCode);
            var content = Directory.CreateDirectory(Path.Combine(folder, "content")).FullName;
            var shortContent = Directory.CreateDirectory(Path.Combine(folder, "short")).FullName;
            // Writes 7, 2 and 6 second titles for the main disc and one 2 second title for the
            // short disc.
            start("ffmpeg", string.Format("-nostdin -v error -f lavfi -i testsrc=size=64x48:rate=10:duration=7 -c:v mpeg2video "
                + "-t 7 \"{0}/a.vob\" -t 2 \"{0}/b.vob\" -t 6 \"{0}/c.vob\" -t 2 \"{1}/a.vob\"", content, shortContent), registry);
            var images = Directory.CreateDirectory(Path.Combine(folder, "images")).FullName;
            // The braces are part of the file name and are passed as a format argument, so
            // string.Format leaves them untouched.
            var iso = Path.Combine(images, "disc {1}.iso");
            start("genisoimage", string.Format("-quiet -o \"{0}\" \"{1}\"", iso, content), registry);
            // The smaller disc, done first, has no title long enough, so nothing is ripped or encoded for it.
            start("genisoimage", string.Format("-quiet -o \"{0}\" \"{1}\"", Path.Combine(images, "short.iso"), shortContent), registry);
            var output = Path.Combine(folder, "out");
            var scratch = Path.Combine(folder, "scratch");
            // With -m 5 the 7 and 6 second titles should become 0.mkv and 1.mkv, and the 2 second
            // titles should produce no file.
            var arguments = string.Format("-i \"{0}\" -o \"{1}\" -s \"{2}\" -m 5", images, output, scratch);

            var first = run(arguments, registry);

            Assert.Equal(0, first.ExitCode);
            Assert.True(File.Exists(Path.Combine(output, "disc {1}", "0.mkv")), first.Output);
            Assert.True(File.Exists(Path.Combine(output, "disc {1}", "1.mkv")));
            Assert.False(File.Exists(Path.Combine(output, "disc {1}", "2.mkv")));
            // The database in the output folder maps the image's hash, a tab, then the disc name.
            Assert.Contains(new SimpleDiscImage(iso).CalculateHash() + "\tdisc {1}", File.ReadAllText(Path.Combine(output, "filmdb")));
            // The per-disc scratch folder should be gone once the disc is done.
            Assert.False(Directory.Exists(Path.Combine(scratch, "disc {1}")));

            // Same arguments again, so both discs are now expected to be found in the database.
            var second = run(arguments, registry);

            Assert.Contains("Skipping 'short'", second.Output);
            Assert.Contains("Skipping 'disc {1}'", second.Output);
            Assert.DoesNotContain("Encoding", second.Output);
        }

        [Fact]
        public void WithoutAppPathsMakeMkvIsReportedMissing()
        {
            var folder = TempFolder.Create();

            // The registry folder is never filled here, so no app paths exist for the converter to
            // find.
            var result = run(string.Format("-i \"{0}\" -o \"{0}\" -s \"{0}\"", folder), Path.Combine(folder, "registry"));

            Assert.Contains("Unable to find app path for 'MakeMKV'", result.Output);
            Assert.NotEqual(0, result.ExitCode);
        }

        /// <summary>
        /// Runs the built FilmConverter.exe under mono as a user would, with Mono's registry in the given folder.
        /// </summary>
        static (int ExitCode, string Output) run(string arguments, string registry)
        {
            return start("mono", string.Format("\"{0}\" {1}", exe, arguments), registry);
        }

        static (int ExitCode, string Output) start(string file, string arguments, string registry)
        {
            var info = new ProcessStartInfo(file, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            // Every child process, ffmpeg and genisoimage included, gets the same registry path.
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (var process = Process.Start(info))
            {
                // Reading stderr asynchronously while stdout is read to the end avoids a deadlock
                // when either pipe's buffer fills.
                var error = process.StandardError.ReadToEndAsync();
                // The output is all of stdout followed by all of stderr, not interleaved.
                var output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }
}
