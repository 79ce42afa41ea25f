using System.Collections.Generic;

namespace FilmConverter
{
  /// <summary>
  /// The images may be enumerated more than once by callers.
  /// </summary>
  public interface IImageSource
  {
    /// <summary>
    /// Gets the list of images to process.
    /// </summary>
    IEnumerable<IDiscImage> Images { get; }
  }
}
