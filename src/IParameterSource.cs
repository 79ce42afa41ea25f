using System.Collections.Generic;

namespace FilmConverter
{
  /// <summary>
  /// Program reads these once at construction; ImagePaths is enumerated again for the count shown
  /// at start.
  /// </summary>
  public interface IParameterSource
  {
    /// <summary>
    /// Gets the list of iso files to process. These can be either BluRay isos or DVD isos.
    /// </summary>
    IEnumerable<string> ImagePaths { get; }
    /// <summary>
    /// Gets the path to use for scratch (temporary files).
    /// </summary>
    string ScratchPath { get; }
    /// <summary>
    /// Gets the minimum length of a video to rip, in minutes.
    /// </summary>
    int MinimumLength { get; }

    /// <summary>
    /// Gets the target directory to put finished videos in.
    /// </summary>
    string TargetDirectory { get; }
    /// <summary>
    /// Gets the output format ('mkv', 'mp4', 'avi').
    /// </summary>
    string OutputFormat { get; }    
    /// <summary>
    /// Gets the output encoder ('x264', 'mpeg4').
    /// </summary>
    string OutputEncoder { get; }
    /// <summary>
    /// Gets the output quality.
    /// </summary>
    int OutputQuality { get; }
  }  
}
