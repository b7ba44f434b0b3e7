namespace Library
{
  /// <summary>
  /// The death-benefit option: level (Basic) or face plus account value (Deluxe).
  /// </summary>
  public class OptionType
  {
    public const int Basic = 1;
    public const int Deluxe = 2;
  }
}
