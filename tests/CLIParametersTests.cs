/*
 * Checks that CLIParameters turns a folder in ImagePaths into the .iso files directly inside it,
 * skipping other files and subfolders, while a file path is kept as given, in the order supplied.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FilmConverter.Tests
{
    public class CLIParametersTests
    {
        [Fact]
        public void FolderYieldsIsoFilesDirectlyInsideItAndFilePathsPassThrough()
        {
            var folder = TempFolder.Create();
            File.WriteAllText(Path.Combine(folder, "a.iso"), "a");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "n");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            // b.iso sits in a subfolder, so it should appear once, through the explicit file path,
            // and never through the folder scan.
            File.WriteAllText(Path.Combine(folder, "sub", "b.iso"), "b");
            var file = Path.Combine(folder, "sub", "b.iso");

            IParameterSource parameters = new CLIParameters { ImagePaths = new[] { folder, file } };

            Assert.Equal(new[] { Path.Combine(folder, "a.iso"), file }, parameters.ImagePaths.ToArray());
        }
    }
}
