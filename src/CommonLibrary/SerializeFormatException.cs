using System;

namespace SolriLia.CommonLibrary 
{
  /// <summary>
  /// Indicates some content was expected but not found.
  /// </summary>
  public class SerializeFormatException : ApplicationException 
  {
    /// <summary>
    /// Indicates some content was expected but not found.
    /// </summary>
    /// <param name="message">Desciption.</param>
    public SerializeFormatException (string message) : base(message)
    {
    }
  }
}
