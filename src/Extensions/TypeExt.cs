/*
 * Reflection helpers that unwrap Nullable<T> to T and find loaded subclasses of a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;

namespace Torrerix.Core.Extensions
{
  public static class TypeExt
  {
    public static Type RemoveNullable(this Type aType) {
      if (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
        return Nullable.GetUnderlyingType(aType);
      } else return aType;
    }

    /// <summary>
    /// Scans only assemblies already loaded into the current domain. Indirect descendants are
    /// included because IsSubclassOf walks the whole chain, but the base type itself is not.
    /// </summary>
    public static List<Type> GetSubClassesOf(this Type aBaseType) {
      List<Type> q = new List<Type>();
      foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
        q.AddRange(a.GetTypes().Where(w => {
          return w.IsSubclassOf(aBaseType); }));

      }

      return q;
    }
  }
}
