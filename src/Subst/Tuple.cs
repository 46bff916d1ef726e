/*
 * Holds a single value of any type in the public field Item1.
 */
using System;

namespace Subst {
  public class Tuple<T1> {
    public T1 Item1;

    public Tuple( T1 t1 ) {
      Item1 = t1;
    }
  }
}
