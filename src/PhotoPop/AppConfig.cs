using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace PhotoPop {
    public enum BgMode { SameIm, OtherIm, Colored, Transparent }

    public class AppConfig {
        /// <summary>
        /// Defaults used when the settings file cannot be loaded or a reset is requested; they also
        /// fix which elements and attributes Save can update.
        /// </summary>
        const string XmlString = 

            "<?xml version='1.0' encoding='utf-8' ?>" +

            "<CONFIGURATION>" +

            "<ANIMATION "     +
                "AngleFrom='-12' "   +
                "AngleTo='12' "      +
                "XFrom='-1' "        +
                "XTo ='1' "         +
                "Translation='false' " +
            "/> " +

            "<SCENE " +
                "BackdropDepth='20' "  +
                "Bevel='2' "              +
                "CameraAngle='20' "       +
                "CameraDistance='0' "        +
                "WmFrame='false'"    +
            "/>" +

            "<OUTPUT "              +
                "FileFormat='PNG' "    +
                "NbViews='25' "        +
                "UnlimitedSweetSpot='false' " +
                "AviExport='false' "   +
                "SameSize='false' "    +
                "Size='1024' "   +
                "Folder=''" +
            "/> " +

            "<BACKDROP "      +
                "Mode='3' "                          +
                "File='./Pictures/Def_Backdrop.jpg' " +
                "ColorR='128' "                       +
                "ColorG='80' "                        +
                "ColorB='80' "                        +
                "Dim='false'" +
            "/> " +

            "</CONFIGURATION>";

      // XML IO
        XmlDocument XmlDoc;                               // tree of xml parameters

      // ANIMATION
        public bool Animation_Translation;        // If true, used top/bottom translation
        public double Animation_AngleFrom;        // parameter limits
        public double Animation_AngleTo;          //   When performing
        public double Animation_XFrom;            //   automatic translation
        public double Animation_XTo;              //   and or rotation

      // BACKDROP
        public BgMode Backdrop_Mode;        // Backdrop mode
        public string Backdrop_File;        // name of the backdrop
        public Color Backdrop_Color;        // color of the solid backdrop
        public bool Backdrop_Dim;           //  if true Reduce the brughtness of the backdrop

      // SCENE
        public int    Scene_Bevel;           // Contour Area in the model
        public double Scene_BdDepth;        // Zdepth of the backdrop
        public int    Scene_CameraDistance; // distance from model to camera
        public double Scene_CameraAngle;    // Angle of view in degres

        public string Scene_WmLabel = "www.sample-studio.example";    // Water mark (text)
        public bool   Scene_WmFrame;        // Show water mark as a frame around the picture

      // OUTPUT
        public int    Output_NbViews;       // Number of output files to create
        public string Output_FileFormat;    // Format of output files
        public bool   Output_UnlimitedSweetSpot; // If true, draw picture only once
        public bool   Output_AviExport;      // If true, export invididual the views as a single avi
        public bool   Output_SameSize;       // If true, set the output window as large as the input image
        public int    Output_Size;           // Size of the image (square)
        public string Output_Folder;         //   where to store the files

        // make a copy of ourselves
        public AppConfig Clone() {
            // Shallow copy: the clone shares the same XmlDocument, so Save on either writes the
            // same tree.
            return (AppConfig) MemberwiseClone();
        }

        // Load parameters from out .xml file.
        // If the parameters file's (2D-3Dphoto.xml) content is inappropriate or missing,
        //  or if bReset is true, reload the startup .xml
        public void Load(bool bReset) {

            // create the document
            XmlDoc = new XmlDocument();
            // No resolver, so loading never fetches external entities or DTDs.
            XmlDoc.XmlResolver = null;

            // Load the parameters
            bool bLoaded = true;
            if (!bReset) {
                try {
                    XmlDoc.Load("2D-3Dphoto.xml");
                } catch (Exception) {
                    bLoaded = false;
                }
            }

            //  now load them by default
            if (bReset  ||   !bLoaded) {
                // A file that loads but lacks an element or attribute is not replaced; those
                // members fall back to the getter defaults (0, empty or false).
                XmlDoc.LoadXml(XmlString);
            }

            // and initalize class members with the parameters
            Animation_Translation= GetXmlParam_b("ANIMATION",    "Translation");
            Animation_AngleFrom=   GetXmlParam_d("ANIMATION",    "AngleFrom");
            Animation_AngleTo=     GetXmlParam_d("ANIMATION",    "AngleTo");
            Animation_XFrom=       GetXmlParam_d("ANIMATION",    "XFrom");
            Animation_XTo=         GetXmlParam_d("ANIMATION",    "XTo");

            Backdrop_Mode=    (BgMode)GetXmlParam_d("BACKDROP",      "Mode");
            Backdrop_File=         GetXmlParam_s("BACKDROP",      "File");
            Backdrop_Dim=          GetXmlParam_b("BACKDROP",      "Dim");
            int iR=(int)          GetXmlParam_d("BACKDROP",      "ColorR");
            int iG=(int)          GetXmlParam_d("BACKDROP",      "ColorG");
            int iB=(int)          GetXmlParam_d("BACKDROP",      "ColorB");
            // Color.FromArgb throws if a stored channel is outside 0..255.
            Backdrop_Color=        Color.FromArgb(iR, iG, iB);
 
            Scene_Bevel=     (int)GetXmlParam_d("SCENE",      "Bevel");
            Scene_BdDepth=         GetXmlParam_d("SCENE",      "BackdropDepth");
            Scene_CameraDistance=  (int)GetXmlParam_d("SCENE","CameraDistance");
            Scene_CameraAngle=     GetXmlParam_d("SCENE",      "CameraAngle");
            Scene_WmFrame=         GetXmlParam_b("SCENE",      "WmFrame");

            Output_NbViews=   (int)GetXmlParam_d("OUTPUT",      "NbViews");
            Output_FileFormat=     GetXmlParam_s("OUTPUT",      "FileFormat");
            Output_UnlimitedSweetSpot= GetXmlParam_b("OUTPUT",  "UnlimitedSweetSpot");
            Output_AviExport=      GetXmlParam_b("OUTPUT",      "AviExport");
            Output_SameSize=       GetXmlParam_b("OUTPUT",      "SameSize");
            Output_Size=      (int)GetXmlParam_d("OUTPUT",      "Size");
            Output_Folder=         GetXmlParam_s("OUTPUT",      "Folder");
        }

        // Save all application parameters and configurations in my xml file.
        public void Save() {
            
            // update all xml fields with our member variables
            SetXmlParam("ANIMATION", "Translation",  Animation_Translation);
            SetXmlParam("ANIMATION", "AngleFrom", Animation_AngleFrom);
            SetXmlParam("ANIMATION", "AngleTo",   Animation_AngleTo);
            SetXmlParam("ANIMATION", "XFrom",     Animation_XFrom);
            SetXmlParam("ANIMATION", "XTo",       Animation_XTo);

            SetXmlParam("BACKDROP", "Mode",       (double)Backdrop_Mode);
            SetXmlParam("BACKDROP", "ColorR",     Backdrop_Color.R);
            SetXmlParam("BACKDROP", "ColorG",     Backdrop_Color.G);
            SetXmlParam("BACKDROP", "ColorB",     Backdrop_Color.B);
            SetXmlParam("BACKDROP", "File",        Backdrop_File);
            SetXmlParam("BACKDROP", "Dim",         Backdrop_Dim);

            SetXmlParam("SCENE", "Bevel",     Scene_Bevel);
            SetXmlParam("SCENE", "BackdropDepth", Scene_BdDepth);
            SetXmlParam("SCENE", "CameraDistance",Scene_CameraDistance);
            SetXmlParam("SCENE", "CameraAngle",   Scene_CameraAngle);
            SetXmlParam("SCENE", "WmFrame",       Scene_WmFrame);

            SetXmlParam("OUTPUT", "NbViews",      Output_NbViews);
            SetXmlParam("OUTPUT", "FileFormat",   Output_FileFormat);
            SetXmlParam("OUTPUT", "UnlimitedSweetSpot", Output_UnlimitedSweetSpot);
            SetXmlParam("OUTPUT", "AviExport",    Output_AviExport);
            SetXmlParam("OUTPUT", "SameSize",     Output_SameSize);
            SetXmlParam("OUTPUT", "Size",     Output_Size);
            SetXmlParam("OUTPUT", "Folder",       Output_Folder);

            // Only attributes present in the loaded document are updated; missing ones stay
            // missing in the file.
            XmlDoc.Save("2D-3Dphoto.xml");
        }

        // Set an xml parameter with double value.
        public void SetXmlParam(string sElement, string sAttribute, double dVal) {
            SetXmlParamGeneric(sElement, sAttribute, "d", dVal, "");
            }

        // Set an xml parameter with string value.
        public void SetXmlParam(string sElement, string sAttribute, string sVal) {
            SetXmlParamGeneric(sElement, sAttribute, "s", 0, sVal);
        }

        // Set an xml parameter with bool value.
        public void SetXmlParam(string sElement, string sAttribute, bool bVal) {
            SetXmlParamGeneric(sElement, sAttribute, "s", 0, Convert.ToString(bVal));
        }

        // Return an xml parameter with double value.
        public double GetXmlParam_d(string sElement, string sAttribute) {
            string junk = "";
            double res = 0;
            GetXmlParamGeneric(sElement, sAttribute, "d",  ref res, ref junk);
            return res;
        }

        // Return an xml parameter with string value.
        public string GetXmlParam_s(string sElement, string sAttribute) {
            double junk = 0;
            string res = "";
            GetXmlParamGeneric(sElement, sAttribute, "s", ref junk, ref res);
            return res;
        }

        // Return an xml parameter with bool value.
        public bool GetXmlParam_b(string sElement, string sAttribute) {
            double junk = 0;
            string s = "false";
            GetXmlParamGeneric(sElement, sAttribute, "s", ref junk, ref s);
            // If the attribute is missing the default "false" stays, but a present non-boolean
            // value makes Convert.ToBoolean throw here, outside any catch.
            return Convert.ToBoolean(s);
        }

        // This routine accesses leafs (nodes) within the xml file.
        // This routine is designed to retrieve a specific attribute.
        // XmlNode is supposed to contain only one element.
        // If there are more than one element, code should be modified to handle
        // all configurations.
        public void SetXmlParamGeneric(string sElement, string sAttribute,     // attribute desired
                                        string type,             // type of parameter to set
                                        double dVal, string sVal) {
            // Only the first element with the tag is changed; any failure, such as a missing
            // attribute, leaves the document unchanged with no error.
            try {
                // target node
                XmlNodeList nl1 = XmlDoc.GetElementsByTagName(sElement);
                XmlNode n = nl1[0];
                
                // Attributes of this node
                XmlAttributeCollection attrColl = n.Attributes;
                
                // Target attribute
                XmlNode attr = attrColl.GetNamedItem(sAttribute);
                
                // Update value

                // Double type
                if(type == "d") {
                   attr.Value = dVal.ToString();
                }

                // String type
                if(type == "s") {
                   attr.Value = sVal;
                }
           }  catch (Exception) {                               // on catch, do nothing
            }
        }

        // Retrieve the value of an xml element
        public void GetXmlParamGeneric(string sElement, string sAttribute,  // attribute desired
                                        string type,           // type of parameter to retrieve
                                        ref double dVal, ref string sVal) {
            // On any failure the ref values keep what the caller passed in, which is how the
            // getters supply their defaults.
            try {
                // Node target
                XmlNodeList nl1 = XmlDoc.GetElementsByTagName(sElement);
                XmlNode n = nl1[0];

                // Attributes of this node
                XmlAttributeCollection attrColl = n.Attributes;
                
                // Target attribute
                XmlNode attr = attrColl.GetNamedItem(sAttribute);
                                
                // Double type
                if(type == "d") {
                    dVal = Convert.ToDouble(attr.Value);
                }

                // String type
                if(type == "s") {
                    sVal = attr.Value;
                }                  
           }  catch (Exception) {                               // on catch, do nothing
            }
        }
    }
}         // namespace PhotoPop
