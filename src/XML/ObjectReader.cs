/*
 * Rebuilds an object tree from XML written by ObjectWriter, reading forward with one XmlReader.
 * ReadObject creates an Item from the element name, sets properties from its attributes and text,
 * then hands each child element to ReadPropertyElement, which parses a value, fills a list through
 * ReadList or recurses into ReadObject. Each method starts on a start element and leaves the
 * reader just past that element's end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Torrerix.Core.Extensions;

namespace Torrerix.Core.XML {
	public class ObjectReader {
		public readonly XmlReader Reader;
		public readonly List<string> DefaultNameSpaces;

		public ObjectReader(XmlReader aReader, List<string> aDefaultNameSpaces) {
			Reader = aReader;
			DefaultNameSpaces = aDefaultNameSpaces;
		}

		/// <summary>
		/// Fills the list the property already holds, so the owning type must create the list
		/// before reading.
		/// </summary>
		protected void ReadList<T>(Item aParent, List<T> aItems) {
			aItems.Clear();
			while (Reader.IsStartElement()) {
				var xObj = (T)ReadObject(aParent);
				aItems.Add(xObj);
			}
		}

		protected void SetPropertyFromStringValue(object aObj, PropertyInfo aProp, string aValueStr) {
			// A bool is true only for a case-insensitive "true", so "True" from ObjectWriter reads
			// back as true and "yes" as false; numbers use Parse with the current culture, and
			// unlisted types throw NotImplementedException.
			var xObjType = aProp.PropertyType.RemoveNullable();
			object xValue = null;
			if (xObjType == typeof(string))
				xValue = aValueStr;
			else if (xObjType == typeof(bool))
				xValue = string.Compare(aValueStr, "true", true) == 0;
			else if (xObjType == typeof(int))
				xValue = int.Parse(aValueStr);
			else if (xObjType == typeof(long))
				xValue = long.Parse(aValueStr);
			else if (xObjType == typeof(decimal))
				xValue = decimal.Parse(aValueStr);
			else if (xObjType == typeof(double))
				xValue = double.Parse(aValueStr);
			else if (xObjType == typeof(System.Guid))
				xValue = Guid.Parse(aValueStr);
			else if (xObjType.IsEnum)
				xValue = Enum.Parse(xObjType, aValueStr);
			else
				throw new NotImplementedException();

			aProp.SetValue(aObj, xValue, null);
		}

		protected void ReadPropertyElement(Item aParent) {
			var xName = Reader.Name;

			// An empty element leaves the property at its default.
			if (Reader.IsEmptyElement) {
				Reader.Read();
				return;
			}

			Reader.Read();
			var xProp = aParent.GetType().GetProperty(xName, BindingFlags.Public | BindingFlags.Instance);
			if (xProp == null)
				throw new Exception(xName + " property not found on " + aParent.GetType().Name + " object.");

			var xPropObjType = xProp.PropertyType;
			// Text content is a simple value; an element child is either the items of a List<> or
			// one nested Item, whose own type-named element sits inside this property element.
			if (Reader.HasValue) {
				SetPropertyFromStringValue(aParent, xProp, Reader.Value);
				Reader.Read();
			}
			else if (Reader.NodeType == XmlNodeType.Element) {
				if (xPropObjType.IsGenericType) {
					if (xPropObjType.GetGenericTypeDefinition() == typeof(List<>)) {
						var xParams = new object[] { aParent, xProp.GetValue(aParent) };
						var xItemType = xPropObjType.GetGenericArguments()[0];
						// Invoked through reflection because the item type is known only at run
						// time.
						GetType().GetMethod("ReadList", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(xItemType).Invoke(this, xParams);
					}
					else
						throw new Exception("Type " + xPropObjType.ToString() + " not supported in ObjectReader.");
				}
				else if (xPropObjType.IsSubclassOf(typeof(Item))) {
					var xPropObj = ReadObject(aParent);
					xProp.SetValue(aParent, xPropObj, null);
				}
				else
					throw new Exception("Error during read in ObjectReader.");
			}

			Reader.ReadEndElement();
		}

		public object ReadObject(Item aParent = null) {
			var xName = Reader.Name;

			Type xObjType = null;

			// Strings in a list are written as String elements; an empty one reads back as null.
			if (xName.Equals("string", StringComparison.CurrentCultureIgnoreCase)) {
				if (Reader.IsEmptyElement) {
					Reader.Read();
					return null;
				}

				Reader.Read();
				if (Reader.NodeType == XmlNodeType.Text || Reader.NodeType == XmlNodeType.CDATA) {
					var xResult = Reader.Value;
					Reader.Read();
					Reader.ReadEndElement();
					return xResult;
				}
				throw new Exception("Error parsing string");
			}

			// A public nested type of the parent's class takes precedence over the default
			// namespaces.
			if (aParent != null) xObjType = aParent.GetType().GetNestedType(xName, BindingFlags.Public);
			if (xObjType == null) xObjType = TypeHelper.GetType(DefaultNameSpaces, xName, true, true);
			var rObj = (Item)Activator.CreateInstance(xObjType);
			rObj.Parent = aParent;

			if (Reader.HasAttributes) {
				while (Reader.MoveToNextAttribute()) {
					// Every other attribute must match a public instance property, or reading
					// stops with an exception.
					if (Reader.Name == "xmlns") continue;

					var xProp = rObj.GetType().GetProperty(Reader.Name, BindingFlags.Public | BindingFlags.Instance);
					if (xProp == null)
						throw new Exception("Property " + Reader.Name + " not found.");
					SetPropertyFromStringValue(rObj, xProp, Reader.Value);
				}
				// Returns from the attributes to the element so IsEmptyElement and Read act on it.
				Reader.MoveToElement();
			}

			if (Reader.IsEmptyElement)
				Reader.Read();
			else {
				Reader.Read();
				if (Reader.NodeType == XmlNodeType.Text || Reader.NodeType == XmlNodeType.CDATA) {
					// Single throws unless exactly one property carries DefaultPropertyAttribute.
					var xDefaultProp = xObjType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy)
													.Where(q => q.IsDefined(typeof(DefaultPropertyAttribute))).Single();
					SetPropertyFromStringValue(rObj, xDefaultProp, Reader.Value);
					Reader.Read();
				}
				while (Reader.IsStartElement()) {
					ReadPropertyElement(rObj);
				}
				Reader.ReadEndElement();
			}

			return rObj;
		}
	}
}
