namespace Library
{
  /// <summary>
  /// Called by MyXML.Parse once for each tag: a MyXMLTagStart, MyXMLTagEmpty or MyXMLTagStop.
  /// </summary>
  public delegate void EventMyXMLItem(object user, object item);
}
