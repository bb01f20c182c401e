/*
 * Keeps the UI language and two input and output count limits in an XML file next to the
 * executable. Each getter or setter reloads the file and each setter saves it at once, so nothing
 * is cached between calls. readLanguage creates the file with defaults when it is missing, or else
 * passes the stored language to this class's own Sys instance.
 */
using System.Xml;
using System.IO;
using System.Windows.Forms;


namespace XConsole
{
    class Language
    {
        /// <summary>
        /// filename and language_path hold the same path; readLanguage tests existence with one and
        /// writes or loads with the other, so they must stay equal.
        /// </summary>
        string filename = Application.StartupPath + "\\language.xml";
        string language_path = Application.StartupPath + "\\language.xml";

        public void readLanguage()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external resources such as DTDs
            // while loading.
            xmlDoc.XmlResolver = null;
            string xpath = "Root/" + "language";
            // On first run this only writes defaults ("ch", 2 inputs, 4 outputs). SetLanguage is
            // not called until a later run finds the file.
            if (!File.Exists(language_path))
            {
                XmlTextWriter writer = new XmlTextWriter(filename, null);
                writer.Formatting = Formatting.Indented;
                writer.QuoteChar = '\'';
                writer.WriteStartElement("Root");
                writer.WriteElementString("language", "ch");
                writer.WriteElementString("InCountMax", "2");
                writer.WriteElementString("OutCountMax", "4");
                writer.Close();
            }
            else
            {
                xmlDoc.Load(filename);
                XmlNode node = xmlDoc.SelectSingleNode(xpath);
                // A file without a Root/language element makes node null and this line throws.
                sys.SetLanguage(node.InnerText);
            }
        }

        public int GetInCountMax()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            string xpath = "Root/" + "InCountMax";
            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            // A missing element gives a NullReferenceException and non-numeric text gives a
            // FormatException; neither is caught.
            return int.Parse(node.InnerText);
        }

        public int GetOutCountMax()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            string xpath = "Root/" + "OutCountMax";
            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            // The document is saved back unchanged, so even a read rewrites the file and needs
            // write access to it.
            xmlDoc.Save(filename);
            return int.Parse(node.InnerText);
        }

        public void SetInCountMax(int i)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            string xpath = "Root/" + "InCountMax";
            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            // Only an existing element is updated; if the element is absent, node is null and no
            // new element is created.
            node.InnerText = i.ToString();
            xmlDoc.Save(filename);
        }

        public void SetOutCountMax(int i)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            string xpath = "Root/" + "OutCountMax";
            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            node.InnerText = i.ToString();
            xmlDoc.Save(filename);
        }

        public void SetLanguageCh()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            string xpath = "Root/" + "language";
            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            // SetLanguageCh and SetLanguageEn only change the file; the new value reaches Sys when
            // readLanguage next runs.
            node.InnerText = "ch";
            xmlDoc.Save(filename);
        }

        public void SetLanguageEn()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filename);
            string xpath = "Root/" + "language";
            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            node.InnerText = "en";
            xmlDoc.Save(filename);
        }

        /// <summary>
        /// A separate Sys instance created by this class, and the one that receives the language
        /// read from the file.
        /// </summary>
        Sys sys = new Sys();
        public string s = "";
    }
}
