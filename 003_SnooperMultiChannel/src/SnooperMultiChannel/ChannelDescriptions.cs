/*
 * Holds display names and descriptions for channels and stores them as an XML file through
 * XmlSerializer. The file constructor loads the list and Serialize writes the whole object back; a
 * missing or unreadable file leaves an empty list, and lookups then fall back to generated names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using NLog;

namespace SnooperMultiChannel
{
    [Serializable]
    public class ChannelItem
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }

    [Serializable]
    public class ChannelDescription
    {
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A public field so XmlSerializer includes it; the static logger is not serialized.
        /// </summary>
        public List<ChannelItem> Channels = new List<ChannelItem>();

        public ChannelDescription()
        {
        }

        public ChannelDescription(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    Channels = XmlDeserializeFromString(File.ReadAllText(filename)).Channels;
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Error reading channel description file");
                }
            }
        }

        public ChannelItem GetChannelDescription(int channel)
        {
            // Channels are numbered from 1: with two entries, channel 3 gets the fallback "Channel
            // 3" with an empty description, while channel 0 or less gives a negative index and the
            // list indexer throws.
            int idx = channel - 1;
            if (idx < Channels.Count)
            {
                return Channels[idx];
            }
            return new ChannelItem() { DisplayName = "Channel " + channel, Description = "" };
        }

        public void Serialize(string filename)
        {
            XmlSerializer xml = new XmlSerializer(typeof(ChannelDescription));

            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(sw))
                {
                    writer.Formatting = Formatting.Indented;
                    xml.Serialize(writer, this);
                    // Encoding.Unicode writes UTF-16, matching the utf-16 declaration that an
                    // XmlTextWriter over a StringWriter emits.
                    File.WriteAllText(filename, sw.ToString(), System.Text.Encoding.Unicode);
                }
            }
        }

        private static ChannelDescription XmlDeserializeFromString(String objectData)
        {
            XmlSerializer xml = new XmlSerializer(typeof(ChannelDescription));
            ChannelDescription result;

            using (TextReader tr = new StringReader(objectData))
            {
                result = (ChannelDescription)xml.Deserialize(tr);
            }

            return result;
        }

    }
}
