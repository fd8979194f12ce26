/*
 * Defines the encoding and target choices and reads a task's XML element into a plain settings
 * object that the GenerateTextTask constructor consumes.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.GenerateText
{
    public enum DataEncoding
    {
        UTF8,
        UTF16,
        WindowsLatin1,
        ASCII
    }
    
    public enum TargetType
    {
        File,
        TCP,
        HTTP
    }
    
    class GenerateTextTaskConfig
    {
        public TargetType TargetType { get; set; }
        public DataEncoding DataEncoding { get; set; }
        public string Template { get; set; }
        public string DataTargetTemplate { get; set; }
        public bool IsReversible { get; set; }
        
        public static GenerateTextTaskConfig Parse(XElement element)
        {
            var config = new GenerateTextTaskConfig();
            // Matching ignores case, so "tcp" gives TCP, and unknown text falls back to File. A
            // numeric string is accepted as is: "1" gives TCP and "7" gives an undefined value.
            // The attribute must exist, because a missing one makes .Value throw.
            if (!Enum.TryParse(element.Attribute("targetType").Value, true, out TargetType type))
                type = TargetType.File;
            config.TargetType = type;
            
            // Same rules as targetType, with UTF8 as the fallback.
            if (!Enum.TryParse(element.Attribute("encoding").Value, true, out DataEncoding encType))
                encType = DataEncoding.UTF8;
            config.DataEncoding = encType;

            // Only the child elements are looked up in the connector namespace; the attributes
            // read here are unqualified.
            XNamespace c = GenerateTextConnector.Namespace;
            config.DataTargetTemplate = element.Element(c+"target").Value;
            // XmlConvert accepts only true, false, 1 or 0, and throws FormatException for anything
            // else.
            config.IsReversible = XmlConvert.ToBoolean(element.Attribute("reversible").Value);
            config.Template = element.Element(c + "data").Value;

            return config;
        }
    }
}
