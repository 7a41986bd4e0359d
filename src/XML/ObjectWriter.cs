/*
 * Writes an object as an element named after its runtime type, with short scalar properties as
 * attributes, the default string property as text and everything else as child elements. Lists and
 * nested Items recurse through WriteObject, which gives the nesting that ObjectReader expects.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using Torrerix.Core.Extensions;

namespace Torrerix.Core.XML {
	public class ObjectWriter {
		public readonly XmlWriter Writer;

		public ObjectWriter(XmlWriter aWriter) {
			Writer = aWriter;
		}

		protected void WriteList<T>(List<T> aItems) {
			foreach (var xItem in aItems) {
				// A null entry is written as an empty String element, which ObjectReader reads back as null.
				if (xItem == null) Writer.WriteElementString("String", null);
				else WriteObject(xItem);
			}
		}

		public void WriteString(string aValue) {
			// Text that holds markup characters goes into a CDATA section instead of being
			// escaped; so does empty or blank text, which ObjectReader would otherwise not find.
			if (aValue.IndexOfAny("<>&".ToCharArray()) > -1 || string.IsNullOrWhiteSpace(aValue))
				Writer.WriteCData(aValue);
			else
				Writer.WriteString(aValue);
		}

		public void WriteObject(object aObj) {
			var xType = aObj.GetType();
			var xName = xType.Name;
			string xDefaultPropValue = null;
			var xChildren = new List<PropertyInfo>();

			Writer.WriteStartElement(xName);

			// Scalars such as list items are written as text inside an element named by their
			// type, for example String.
			if (xType == typeof(string) || xType.IsPrimitive || xType.IsEnum || xType == typeof(Guid) || xType == typeof(decimal))
				WriteString(aObj.ToString());
			else {
				foreach (var xProp in xType.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
					var xPropObjType = xProp.PropertyType.RemoveNullable();
					var xPropObj = xProp.GetValue(aObj, null);
					// Null properties are left out, so reading keeps the object's default.
					if (xPropObj != null) {
						string xPropStr = null;

						if (xPropObjType.IsGenericType && xPropObjType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
							xPropObjType = Nullable.GetUnderlyingType(xPropObjType);
						}

						if (xPropObjType == typeof(string)) {
							xPropStr = (string)xPropObj;
							if (xProp.IsDefined(typeof(DefaultPropertyAttribute))) {
								if (xDefaultPropValue != null) {
									throw new Exception("Only one default property is allowed.");
								}
								xDefaultPropValue = xPropObj as string;
								continue;
							}

							// Strings longer than 20 characters become child elements instead of
							// attributes; a 25-character Name is written as <Name>...</Name>.
							if (xPropStr.Length > 20)
								xPropStr = null;
						}
						else if (xPropObjType.IsPrimitive || xPropObjType.IsEnum || xPropObjType == typeof(Guid) || xPropObjType == typeof(decimal)) {
							xPropStr = xPropObj.ToString();
						}
						if (xPropStr == null)
							xChildren.Add(xProp);
						else {
							// Attributes go out before any text or child, as XmlWriter requires.
							Writer.WriteAttributeString(xProp.Name, xPropStr);
						}
					}
				}

				// The default text comes after all attributes and before the children, in the
				// order ObjectReader reads them.
				if (xDefaultPropValue != null) WriteString(xDefaultPropValue);

				foreach (var xProp in xChildren) {
					var xPropType = xProp.PropertyType;
					var xPropObj = xProp.GetValue(aObj, null);
					Writer.WriteStartElement(xProp.Name);
					if (xPropType.IsGenericType && xPropType.GetGenericTypeDefinition() == typeof(List<>)) {
						var xParams = new object[] { xPropObj };
						var xItemType = xPropType.GetGenericArguments()[0];
						// Reflection builds WriteList for the list's item type, which is known
						// only at run time.
						GetType().GetMethod("WriteList", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(xItemType).Invoke(this, xParams);
					}
					else if (xPropObj is string) {
						WriteString((string)xPropObj);
					}
					else if (xPropObj is Item) {
						WriteObject(xPropObj);
					}
					else {
						Writer.WriteValue(xPropObj);
					}
					Writer.WriteEndElement();
				}
			}
			Writer.WriteEndElement();
		}
	}
}
