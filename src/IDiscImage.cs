/*
 * A disc image file with name, path, size and content hash.
 */
namespace FilmConverter
{
  public interface IDiscImage
  {
    string Name { get; }
    string Path { get; }
    long Size { get; }

    string CalculateHash();
  }
}
