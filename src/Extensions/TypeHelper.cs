/*
 * Looks up a type by name across loaded assemblies, optionally trying namespace prefixes in order,
 * and returns null or throws when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace Torrerix.Core.Extensions {
  public class TypeHelper {
    public static Type GetType(string aClassName, bool aThrowIfNotFound=false, bool aIgnoreCase=true) {
      foreach (var item in AppDomain.CurrentDomain.GetAssemblies()) {
        // The first assembly that knows the name wins, and case is ignored by default.
        var q = item.GetType(aClassName, false, aIgnoreCase);
        if (q != null) return q;
      }
      if (aThrowIfNotFound) throw new Exception(aClassName + " not found.");
      return null;
    }
    public static Type GetType(List<string> aDefaultNameSpaces, string aClassName, bool aThrowIfNotFound = false, bool aIgnoreCase = true) {
      Type q=null;
      foreach (var item in aDefaultNameSpaces) {
        // The prefix and name are joined with a dot, so "A.B" and "Foo" give "A.B.Foo".
        q=GetType(item + "." + aClassName, false, aIgnoreCase);
        if (q != null) return q;
      }
      if (aThrowIfNotFound) throw new Exception(aClassName + " not found.");
      return null;
    }
  }
}
