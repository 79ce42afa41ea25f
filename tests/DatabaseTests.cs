/*
 * Checks that Database recognises a recorded disc image even after the file is renamed, so
 * identity does not rest on the path, while a different image is not reported as recorded.
 */
using System.IO;
using Xunit;

namespace FilmConverter.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void RecordedDiscIsFoundAfterRenameAndUnrecordedDiscIsNot()
        {
            var folder = TempFolder.Create();
            var recorded = Path.Combine(folder, "Disc A.iso");
            var other = Path.Combine(folder, "Disc B.iso");
            File.WriteAllText(recorded, "first disc");
            File.WriteAllText(other, "second disc");
            // The database file goes into a fresh random folder, so each run starts with nothing
            // recorded.
            var db = new Database(Path.Combine(folder, "filmdb"));

            db.Record(new SimpleDiscImage(recorded));
            var renamed = Path.Combine(folder, "Renamed.iso");
            // Moving the file changes only its name and path, not its contents.
            File.Move(recorded, renamed);

            Assert.True(db.Contains(new SimpleDiscImage(renamed)));
            Assert.False(db.Contains(new SimpleDiscImage(other)));
        }
    }
}
