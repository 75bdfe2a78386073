/*
 * A string-keyed dictionary of images that saves itself to an XML string and loads itself back.
 * SaveXML and LoadXML hand the work to XmlSerializer, which calls WriteXml and ReadXml for the
 * wrapper element's contents. Each entry becomes an Item element holding a Key text element and a
 * value element. A non-null image is placed inside value as a byte array produced by the Image
 * type converter. A null image becomes an empty value element and is read back as a null entry, so
 * ReadXml must consume exactly the element layout that WriteXml emits.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Xml.Schema;

namespace MinibookCreator
{
    public class ImageCache : Dictionary<string, Image>, IXmlSerializable
    {
        public static ImageCache LoadXML(string sXML)
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(ImageCache));
            return (ImageCache)xmlSer.Deserialize(
                new StringReader(sXML));
        }

        public string SaveXML()
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(ImageCache));
            StringWriter stringWriter = new StringWriter();
            xmlSer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Starts on the wrapper element, and an empty wrapper yields no entries. Each pass of the
        /// loop consumes one whole Item: the Key text, the value contents and the Item end tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool empty = reader.IsEmptyElement;            
            reader.Read();

            if (empty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.Name == "Item")
                {
                    reader.Read();
                    string key = reader.ReadString();
                    // Closes Key, leaving the reader on the value start tag.
                    reader.ReadEndElement();

                    // Steps inside value onto the byte-array element the serializer reads; an empty
                    // value element stands for a null image and has no end tag of its own.
                    bool bNullImage = reader.IsEmptyElement;
                    reader.Read();
                    Image img = null;
                    if (!bNullImage)
                    {
                        byte[] imgSer = (byte[])new XmlSerializer(typeof(byte[])).Deserialize(reader);
                        MemoryStream stmImg = new MemoryStream(imgSer);
                        img = new Bitmap(stmImg);
                    }
                    // A key repeated in the XML makes Dictionary.Add throw.
                    base.Add(key, img);                                        
                    
                    // Closes value, which exists only when value was not empty.
                    if (!bNullImage)
                        reader.ReadEndElement(); 

                    reader.ReadEndElement(); 
                    // Skips whitespace so the loop test sees the next Item or the wrapper's end
                    // tag.
                    reader.MoveToContent();
                }
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (string key in Keys)
            {
                Image img = this[key];
                writer.WriteStartElement("Item");
                writer.WriteElementString("Key", key);
                writer.WriteStartElement("value");
                if (img != null)
                {
                    TypeConverter tc = TypeDescriptor.GetConverter(typeof(Image));
                    byte[] bitMapBytes = (byte[])tc.ConvertTo(img, typeof(byte[]));
                    // The empty default namespace matches the namespace-less byte-array serializer
                    // that ReadXml uses.
                    new XmlSerializer(typeof(byte[]), "").Serialize(writer, bitMapBytes);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
