/*
 * Describes a ripped MKV file by the disc name, the title number as text and the file's path.
 */
using System.IO;

namespace FilmConverter
{
    public class MkvRawVideo : IRawVideo
    {
        public MkvRawVideo(string name, int title, string path)
        {
            Name = name;
            Title = title.ToString();
            Path = path;
        }

        public string Name 
        { 
            get; 
            private set; 
        }

        public string Title
        {
            get;
            private set;
        }

        public string Path
        {
            get;
            private set;
        }

        /// <summary>
        /// The size is read from disk on each access, so the file must exist; otherwise
        /// FileInfo.Length throws FileNotFoundException.
        /// </summary>
        public long Size
        {
            get
            {
                return new FileInfo(Path).Length;
            }
        }
    }
}
