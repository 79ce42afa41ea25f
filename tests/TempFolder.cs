/*
 * Gives each test its own empty folder, randomly named, under the system temporary path.
 */
using System.IO;

namespace FilmConverter.Tests
{
    static class TempFolder
    {
        public static string Create()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
