using System;

namespace Subst {
  /// <summary>
  /// Enum parsing by member name.
  /// </summary>
  public static class Enum {
    /// <summary>
    /// True and the member when value is one of TEnum's names (case as declared); else false and
    /// the default.
    /// </summary>
    public static bool TryParse<TEnum>( string value, out TEnum result ) where TEnum : struct {
      result = default( TEnum );
      if( value == null || !System.Enum.IsDefined( typeof( TEnum ), value ) ) {
        return false;
      }
      result = (TEnum)System.Enum.Parse( typeof( TEnum ), value );
      return true;
    }
  }
}
