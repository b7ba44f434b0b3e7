namespace Library
{
  /// <summary>
  /// A yes or no answer that may not have been given yet.
  /// </summary>
  public class TriTest
  {
    public const int Unknown = 0;
    public const int True = 1;
    public const int False = 2;
  }
}
