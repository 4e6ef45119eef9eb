using System;
using System.Windows;

/// <summary>
/// Wraps one 16-bit code (0 to 65535); only the constructor sets it.
/// </summary>
sealed class CharacterCode
{
  private UInt16 code;

  public CharacterCode( UInt16 value )
  {
    code = value;
  }

  public UInt16 GetCode( )
  {
    return code;
  }
}
