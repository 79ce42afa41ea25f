using System.Collections.Generic;
using FilmConverter.Ripping;

namespace FilmConverter
{
  /// <summary>
  /// Cleanup is called only after every title of the image has been encoded and recorded.
  /// </summary>
  public interface IRipper
  {
    /// <summary>
    /// Gets the titles contained on the image.
    /// </summary>
    IEnumerable<ITitle> GetTitles(IDiscImage iso);

    /// <summary>
    /// Cleanups temp/scratch files etc for the specified image.
    /// </summary>
    void Cleanup(IDiscImage iso);
  }
}
