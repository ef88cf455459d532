/*
 * Translates interface-string keys into the current UI language. The first call reads Lang.xml
 * once into a dictionary, and later calls answer from that dictionary. A key with no entry comes
 * back unchanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace GetUpdate
{
    /// <summary>
    /// The user-interface strings, read from Lang.xml beside the executable: the entries of the
    /// language whose LCID is Program.strlcID, else the English ones (0409).
    /// </summary>
    public static class LangLocalize
    {
        private static Dictionary<string, string> strings;

        public static string Str2Local(string strKey)
        {
            if (strings == null)
            {
                strings = LoadStrings();
            }
            string strText;
            // A key with no entry is shown as the key itself, so an untranslated string still
            // shows something instead of null.
            return strings.TryGetValue(strKey, out strText) ? strText : strKey;
        }

        private static Dictionary<string, string> LoadStrings()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(Application.StartupPath + "\\Lang.xml");
            // Program.strlcID is four hex digits, e.g. "0409" for LCID 1033, so it matches IDs
            // written in that form.
            XmlNode lang = xmlDoc.DocumentElement.SelectSingleNode("Lang[@ID='" + Program.strlcID + "']");
            if (lang == null)
            {
                lang = xmlDoc.DocumentElement.SelectSingleNode("Lang[@ID='0409']");
            }
            foreach (XmlElement xe in lang.ChildNodes)
            {
                // If a Key appears twice, the later entry overwrites the earlier one.
                result[xe.GetAttribute("Key")] = xe.InnerText;
            }
            return result;
        }
    }
}
