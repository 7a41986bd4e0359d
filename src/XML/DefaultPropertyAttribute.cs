/*
 * Marks the one string property whose value becomes an element's text content.
 */
using System;
using System.Xml.Serialization;

namespace Torrerix.Core.XML {
	[AttributeUsage(AttributeTargets.Property)]
	public class DefaultPropertyAttribute : Attribute {
	}
}
