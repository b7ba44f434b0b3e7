namespace Library
{
  /// <summary>
  /// The insured's sex as the packets store it.
  /// </summary>
  public class SexType
  {
    public const int Male = 0;
    public const int Female = 1;
  }
}
