/*
 * Extension methods that write and read string lists, IXmlSerializable lists and string-keyed
 * dictionaries as nested XML, for use inside IXmlSerializable implementations. A list is written
 * as List{name} holding one Item per entry. A dictionary is written as Dictionary, whose items
 * hold a string key written by XmlSerializer followed by the value. SerializeElement and
 * DeserializeElement carry polymorphism: a value whose runtime type is a subclass of T is wrapped
 * in an element named after T, with a DerivedType attribute naming its assembly and type. Null or
 * empty collections write nothing, and the readers return unchanged when their wrapper element is
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace ElbeRix.Flow.WsRuntime
{
	public static class XmlSerializableEx
	{
		private const string DerivedTypeAttribute = "DerivedType";
		private const string DictionaryElement = "Dictionary";
		private const string ListElement = "List";
		private const string ItemElement = "Item";
		private const char DerivedTypeAttributeInfoSeparator = '#';

		public static void WriteXml(this List<string> list, XmlWriter writer, string listName)
		{
			if (list == null || list.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(ListElement + listName);
			foreach (string listElement in list)
			{
				writer.WriteElementString(ItemElement, listElement);
			}

			writer.WriteEndElement();
		}

		public static void ReadXml(this List<string> list, XmlReader reader, string listName)
		{
			// An empty element yields no items. ReadXmlElement also does nothing when the reader
			// is not on List{name}, which covers the nothing that WriteXml leaves for an empty
			// list.
			if (reader == null || reader.IsEmptyElement)
			{
				return;
			}

			if (list == null)
			{
				throw new ArgumentException("ReadXml for null list");
			}

			reader.ReadXmlElement(ListElement + listName, () => 
				{
					// MoveToContent after each item skips whitespace so the loop condition sees
					// the closing element.
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						list.Add(reader.ReadElementString(ItemElement));
						reader.MoveToContent();
					}
				});
		}

		public static void WriteXml<T>(this List<T> list, XmlWriter writer, string listName) where T : IXmlSerializable
		{
			if (list == null || list.Count == 0)
			{
				return;
			}

			writer.WriteStartElement(ListElement  + listName);
			foreach (T listElement in list)
			{
				writer.WriteStartElement(ItemElement);
				writer.SerializeElement(listElement);
			    writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		public static void ReadXml<T>(this List<T> list, XmlReader reader, string listName) where T : IXmlSerializable
		{
			if (reader == null || reader.IsEmptyElement)
			{
				return;
			}

			if (list == null)
			{
				throw new ArgumentException("ReadXml for null list");
			}

			reader.ReadXmlElement(ListElement + listName, () => 
				{
					while (reader.NodeType != XmlNodeType.EndElement)
					{
					    reader.ReadStartElement(ItemElement);
					    list.Add(reader.DeserializeElement<T>());
					    reader.ReadEndElement();
						reader.MoveToContent();
					}
				});
		}

		public static void WriteXml<T>(this Dictionary<string, T> dictionary, XmlWriter writer) where T : IXmlSerializable
		{
			if (dictionary == null || dictionary.Count == 0)
			{
				return;
			}

			// The string serializer writes the key as its own element, e.g. string with text k1,
			// ahead of the value inside each Item.
			XmlSerializer serializer = new XmlSerializer(typeof(string));
			writer.WriteStartElement(DictionaryElement);
			foreach (string key in dictionary.Keys)
			{
				writer.WriteStartElement(ItemElement);
				serializer.Serialize(writer, key);
				writer.SerializeElement(dictionary[key]);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

        public static void ReadXml<T>(this Dictionary<string, T> dictionary, XmlReader reader) where T : IXmlSerializable
        {
            if (reader == null || reader.IsEmptyElement)
            {
                return;
            }

            if (dictionary == null)
            {
                throw new ArgumentException("ReadXml for null dictionary");
            }

            reader.ReadXmlElement(DictionaryElement, () => 
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(string));
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.ReadStartElement(ItemElement);
                        // A repeated key throws from Dictionary.Add.
                        dictionary.Add((string)serializer.Deserialize(reader), reader.DeserializeElement<T>());
                        reader.ReadEndElement();
                        reader.MoveToContent();
                    }
                });
        }

		public static void SerializeElement<T>(this XmlWriter writer, T element) where T : IXmlSerializable
		{
			var serializer = new XmlSerializer(element.GetType());
			// A value of exactly type T is written without a wrapper, so the reader finds no
			// DerivedType attribute for it.
			if (element.GetType() == typeof(T))
			{
				serializer.Serialize(writer, element);
				return;
			}

			writer.WriteStartElement(typeof(T).Name);
			// The attribute joins the assembly full name and the type full name with '#', e.g.
			// AssemblyName#Namespace.DerivedType.
			string derivedTypeAttributeValue = element.GetType().Assembly.FullName + DerivedTypeAttributeInfoSeparator + element.GetType().FullName;
			writer.WriteAttributeString(DerivedTypeAttribute, derivedTypeAttributeValue);
			serializer.Serialize(writer, element);
			writer.WriteEndElement();
		}

		public static T DeserializeElement<T>(this XmlReader reader) where T : IXmlSerializable
		{
			// Both forms must start with an element named after T: the wrapper for derived values,
			// or otherwise the serializer's own root.
			if (!reader.IsStartElement(typeof(T).Name))
			{
				throw new NotSupportedException("Current start XmlElement should be '" + typeof(T).Name + "'.");
			}

		    string derivedTypeAttributeValue = reader.GetAttribute(DerivedTypeAttribute);
			if (string.IsNullOrEmpty(derivedTypeAttributeValue))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}

			string [] atributeValues = derivedTypeAttributeValue.Split(DerivedTypeAttributeInfoSeparator);
			Assembly assembly = Assembly.Load(atributeValues[0]);
			if (assembly == null)
			{
				throw new NotSupportedException("Could not load assembly " + atributeValues[0]);
			}

			// The named type must be defined in that assembly and assignable to T; otherwise
			// NotSupportedException is thrown.
			TypeInfo runtimeType = assembly.DefinedTypes.FirstOrDefault(p => p.FullName == atributeValues[1]);
			if (runtimeType == null || !typeof(T).IsAssignableFrom(runtimeType.AsType()))
			{
				throw new NotSupportedException("Type " + derivedTypeAttributeValue + " can not be created.");
			}

			var serializer = new XmlSerializer(runtimeType.AsType());
			// Steps into the wrapper, deserializes the inner element with the derived type's
			// serializer, then steps out of the wrapper.
			reader.ReadStartElement(typeof(T).Name);
			var element = (T)serializer.Deserialize(reader);
			reader.ReadEndElement();
			return element;
		}
	}
}
