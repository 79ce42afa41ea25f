using System.Linq;

namespace FilmConverter
{
  /// <summary>
  /// Output goes to the target directory with the chosen format, encoder and quality.
  /// </summary>
  public interface IEncoder
  {
    /// <summary>
    /// Encode the specified video.
    /// </summary>
    /// <param name="raw">The raw video, typically ripped from a blu-ray/dvd disc.</param>
    void Encode(IRawVideo raw);
  }
}
