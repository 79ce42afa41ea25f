/*
 * A ripped video file with name, title, path and size.
 */
namespace FilmConverter
{
  public interface IRawVideo
  {
    string Name { get; }
    string Title { get; }
    string Path { get; }
    long Size { get; }
  }
}
