/*
 * One title on a disc image, rippable into a raw video.
 */
using System;

namespace FilmConverter.Ripping
{
  public interface ITitle
  {
    int Index { get; }
    long Size { get; }
    string HumanReadableSize { get; }

    IRawVideo Rip();
  }
}
