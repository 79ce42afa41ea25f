/*
 * Turns a list of paths into disc images lazily, calling the supplied factory for each path as the
 * Images sequence is enumerated.
 */
using System;
using System.Collections.Generic;

namespace FilmConverter
{
    public class FilesystemImageSource : IImageSource
    {
        public FilesystemImageSource(IEnumerable<string> paths, Func<string, IDiscImage> imageFactory)
        {
            this.paths = paths;
            this.imageFactory = imageFactory;
        }

        public IEnumerable<IDiscImage> Images
        {
            get 
            {
                foreach (var path in paths)
                {
                    // Each new enumeration calls the factory again, so it yields fresh image
                    // objects every time.
                    var image = imageFactory(path);

                    yield return image;
                }
            }
        }

        private IEnumerable<string> paths;
        private Func<string, IDiscImage> imageFactory;
    }
}
