/*
 * Supplies fixed parameters: one image path, a scratch folder, a five-minute minimum length, a
 * target folder, and mkv output encoded with x264 at quality 20.
 */
using System.Collections.Generic;

namespace FilmConverter
{
  public class TestParameters : IParameterSource
  {
    public IEnumerable<string> ImagePaths
    {
      // An iterator, so each enumeration yields this single path anew.
      get { yield return @"D:\Dropbox\Images & Binaries\Films\Adventure Time - Season 2, Disc 2.iso"; }
    }

    public string ScratchPath
    {
      get { return @"D:\Scratch"; }
    }

    public int MinimumLength
    {
      get { return 5; }
    }

    public string TargetDirectory
    {
      get { return @"D:\Dropbox\Videos"; }
    }

    public string OutputFormat
    {
      get { return "mkv"; }
    }

    public string OutputEncoder
    {
      get { return "x264"; }
    }

    public int OutputQuality
    {
      get { return 20; }
    }
  }
}
