/*
 * Wraps a disc image path, reading the size from the file on each access and fingerprinting the
 * file with a SHA-1 over its first mebibyte.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FilmConverter
{
  public class SimpleDiscImage : IDiscImage
  {
    string imagePath;
    public SimpleDiscImage(string imagePath)
    {
      this.imagePath = imagePath;
    }

    public string Name
    {
      get { return System.IO.Path.GetFileNameWithoutExtension(imagePath); }
    }

    public override string ToString()
    {
      return Name;
    }

    public long Size
    {
      get { return new FileInfo(imagePath).Length; }
    }

    public string Path
    {
      get { return imagePath; }
    }

    public string CalculateHash()
    {
      // 1024*1024 = 1,048,576 bytes; a shorter file leaves the rest of the buffer zero, yet the
      // whole buffer is hashed.
      var bytesToRead = 1024*1024;
      var bytes = new byte[bytesToRead];

      using (var file = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        file.Read(bytes, 0, bytesToRead);

      using (var memStream = new MemoryStream(bytes))
      using (var sha1 = new SHA1Managed())
      {
        var hash = sha1.ComputeHash(memStream);
        var strb = new StringBuilder(2 * hash.Length);
        // Each of SHA-1's 20 bytes becomes two uppercase hex digits, giving a 40-character string.
        foreach (var b in hash)
          strb.AppendFormat("{0:X2}", b);

        return strb.ToString();
      }
    }
  }
}
