/*
 * Keeps small most-recently-used lists of strings, one per keyword, in a single XML file in the
 * temp folder. Add moves or inserts a value at the front and trims the list to five entries; Get
 * reads a list back newest first.
 */
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Sylarel.Modules.src.Utils
{
    class SylarelHistory
    {
        const int HISTORY_SIZE = 5;
        static string serviceUrlHistoryPath = Path.GetTempPath() + @"Sylarel.EntCl.SylarelHistory.tmp";
        internal static void Add(string keyword, string value)
        {
            XmlDocument doc = new XmlDocument();
            // Disables external resource resolution while loading the file.
            doc.XmlResolver = null;

            XmlNode root = null;
            
            if(File.Exists(serviceUrlHistoryPath))
            {
                doc.Load(serviceUrlHistoryPath);
                root = doc["SylarelHistory"];
            }
            else
            {
                root = doc.CreateElement("SylarelHistory");
                doc.AppendChild(root);
            }
            
            XmlNode el = doc.DocumentElement[keyword];

            if(el == null)
            {
                el = doc.CreateElement(keyword);
                root.AppendChild(el);
            }

            XmlNode existingNode = null;
            // Matching is on exact text, so a value already in the list is removed and re-added at
            // the front rather than duplicated.
            foreach(XmlNode child in el.ChildNodes)
            {
                if(child.InnerText == value)
                {
                    existingNode = child;
                    break;
                }
            }

            if(existingNode != null)
            {
                doc["SylarelHistory"][keyword].RemoveChild(existingNode);
            }

            XmlNode node = doc.CreateElement("Item");
            node.AppendChild(doc.CreateTextNode(value));

            doc["SylarelHistory"][keyword].PrependChild(node);

            // One item is added per call, so starting from five stored items a new value gives
            // six, and the oldest, at index 5, is removed.
            int childCount = doc["SylarelHistory"][keyword].ChildNodes.Count;
            if(childCount == HISTORY_SIZE + 1)
            {
                doc["SylarelHistory"][keyword].RemoveChild(doc["SylarelHistory"][keyword].ChildNodes[HISTORY_SIZE]);
            }

            doc.Save(serviceUrlHistoryPath);
        }

        internal static List<string> Get(string keyword)
        {
            List<string> result = new List<string>();
            // A missing file or keyword yields an empty list rather than an error.
            if(!File.Exists(serviceUrlHistoryPath))
                return result;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(serviceUrlHistoryPath);
            XmlElement element = doc["SylarelHistory"][keyword];

            if(element == null)
                return result;

            foreach(XmlNode node in element.ChildNodes)
            {
                result.Add(node.InnerText);
            }

            return result;
        }
    }
}
