/*
 * Codes for the Compress byte kept in each directory entry.
 */
namespace Library
{
  public enum ResCompress
  {
    None = 0,
    LZW = 1
  }
}
