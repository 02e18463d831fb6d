/*
 * Loads options.xml when constructed, reads four settings from under the root options element, and
 * keeps both their text and their XML nodes. Setting a property changes the cached string and the
 * node's text together. WriteIt then saves the edited document back over the same file.
 */
using Microsoft.Xna.Framework;
using System.Xml;

namespace ModelTest
{
    class clsXMLOptions
    {
        /// <summary>
        /// The loaded document is kept so that WriteIt can save it with any edits.
        /// </summary>
        XmlDocument xDoc;

        string lPlayMusic;
        string lLastdisplay_width;
        string lLastdisplay_height;
        string lDisplaymouse;

        public string PlayMusic
        {
            get { return lPlayMusic; }
            set
            {
                lPlayMusic = value;
                // The node field is only filled when ReadIt found the element, so setting a
                // property whose element is missing from the file throws a null reference
                // exception.
                nPlaymusic.InnerText = value;
            }
        }
        public string DisplayMouse
        {
            get { return lDisplaymouse; }
            set
            {
                lDisplaymouse = value;
                nDisplaymouse.InnerText = value;
            }
        }

        public string LastDisplayWidth
        {
            get { return lLastdisplay_width; }
            set
            {
                lLastdisplay_width = value;
                nLastdisplay_width.InnerText = value;
            }
        }

        public string LastDisplayHeight
        {
            get { return lLastdisplay_height; }
            set 
            {
                lLastdisplay_height = value;
                nLastdisplay_height.InnerText = value;
            }
        }

        public clsXMLOptions()
        {
            ReadIt();
        }


        public void ReadIt()
        {

            xDoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities.
            xDoc.XmlResolver = null;
            xDoc.Load("options.xml");

            // Only a top-level node named options is searched; others, such as the XML
            // declaration, are skipped.
            foreach (XmlNode single in xDoc.ChildNodes)
            {
                if (single.Name == "options")
                {
                    insideOptions(single);
                }
            }


        }


        XmlNode nPlaymusic;
        XmlNode nLastdisplay_width;
        XmlNode nLastdisplay_height;
        XmlNode nDisplaymouse;

        public void WriteIt()
        {
            xDoc.Save("options.xml");
        }

        void insideOptions(XmlNode sw)
        {
            // If an element appears more than once, the last one read wins.
            foreach (XmlNode single in sw.ChildNodes)
            {
                if (single.Name == "playmusic")
                {
                    lPlayMusic = single.InnerText;
                    nPlaymusic = single;

                }
                if (single.Name == "displaymouse")
                {
                    lDisplaymouse = single.InnerText;
                    nDisplaymouse = single;
                }

                // width and height are read only from the children of lastdisplay.
                if (single.Name == "lastdisplay")
                {
                    insideOptionsLastDisplay(single);
                }
            }
        }

        void insideOptionsLastDisplay(XmlNode sw)
        {
            foreach (XmlNode single in sw.ChildNodes)
            {
                if (single.Name == "width")
                {
                    lLastdisplay_width = single.InnerText;
                    nLastdisplay_width = single;
                }
                if (single.Name == "height")
                {
                    lLastdisplay_height = single.InnerText;
                    nLastdisplay_height = single;
                }
            }
        }


    }
}
