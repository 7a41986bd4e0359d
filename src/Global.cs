/*
 * Reads the company and product names from the entry assembly's attributes once, in the static
 * constructor, and keeps them as shared read-only strings.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace Torrerix.Core {
    public static class Global {
        public static readonly string Company;
        public static readonly string Product;

        static Global() {
            var xAssembly = Assembly.GetEntryAssembly();
            Company = xAssembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company;
            Product = xAssembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
        }

	}
}
