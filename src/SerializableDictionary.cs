/*
 * Dictionary that XmlSerializer can read and write through IXmlSerializable. Each entry becomes an
 * item element with key and value children. Each key and value is written by an XmlSerializer
 * created for its own type, so any type XmlSerializer handles can be stored. The wrapping element
 * itself is written and read by the calling serializer.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Automated Serializable Dictionary
/// Inherits Dictionary and implements IXmlSerializable 
/// so it may be serialized  
/// </summary>
[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
{
    #region IXmlSerializable Members
    public System.Xml.Schema.XmlSchema GetSchema()
    {
        // Returning null is the accepted result for IXmlSerializable.GetSchema.
        return null;
    }

    /// <summary>
    /// Entries are added to whatever the dictionary already holds, and Add throws on a duplicate
    /// key.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader)
    {
        //read values based on their type
        var keySerializer = new XmlSerializer(typeof(TKey));
        var valueSerializer = new XmlSerializer(typeof(TValue));
        var wasEmpty = reader.IsEmptyElement;
        // The wrapper's start tag is consumed first. An empty element like <dictionary/> has no
        // end tag, so the method returns right after it.
        reader.Read();
        if (wasEmpty)
            return;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");
            reader.ReadStartElement("key");
            var key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();
            reader.ReadStartElement("value");
            var value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();
            this.Add(key, value);
            reader.ReadEndElement();
            // MoveToContent skips whitespace between items, so the loop condition sees the
            // wrapper's end tag.
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Writes only the item elements, because the caller has already opened the wrapping element.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
    {
        //write values based on their type
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("item");
            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();
            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
    #endregion
}
