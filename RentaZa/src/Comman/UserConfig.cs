/*
 * Keeps display settings in static fields and stores them as UserConfig.xml in the application's
 * startup folder. The settings are four index@column layout strings and one image flag. Save
 * copies the fields into a UserConfigData instance and XML-serializes it. Load reads that file
 * back into the fields, or writes the current values as defaults when no file exists. Both show
 * any exception in a message box and return, so callers must run Load before reading the fields if
 * they want the saved values.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZa.Comman
{
    [Serializable]
    public class UserConfig
    {
        #region XML_DATA-PATH

        /// <summary>
        /// Each entry is index@column, separated by commas. The indexes match Enum_EventColumn
        /// values, for example 11 is Incident_State.
        /// </summary>
        public static string XML_VISIBLE_INCIDENTS_COLUMNS = "1@Time,4@Device Name,5@Message,6@Category,11@State";


        /// <summary>
        /// Same index@column format; these defaults stay in use until Load replaces them.
        /// </summary>
        public static string XML_VISIBLE_EVENTS_COLUMNS = "1@Time,4@Device_Name,5@Message";


        public static string XML_VISIBLE_INCIDENT_HISTORY_COLUMNS = "1@Time,4@Device Name,5@Message,6@Category";

        public static string XML_VISIBLE_EVENT_HISTORY_COLUMNS = "1@Time,4@Device_Name,5@Message";


        public static bool XML_DisplayIncidentImageWithAlarm = true;

        // Get the path to the application's directory
        private static string ConfigPath = Path.Combine(Application.StartupPath, "UserConfig.xml");

        #endregion

        public static void Save()
        {
            try
            {
                // Create and serialize configuration
                var config = new UserConfigData
                {
                    XML_VISIBLE_INCIDENTS_COLUMNS = XML_VISIBLE_INCIDENTS_COLUMNS,
                    XML_VISIBLE_EVENTS_COLUMNS = XML_VISIBLE_EVENTS_COLUMNS,
                    XML_VISIBLE_INCIDENT_HISTORY_COLUMNS = XML_VISIBLE_INCIDENT_HISTORY_COLUMNS,
                    XML_VISIBLE_EVENT_HISTORY_COLUMNS = XML_VISIBLE_EVENT_HISTORY_COLUMNS,
                    XML_DisplayIncidentImageWithAlarm = XML_DisplayIncidentImageWithAlarm
                };
                XmlSerializer serializer = new XmlSerializer(typeof(UserConfigData));
                // FileMode.Create overwrites any existing file, so every save rewrites the whole
                // file.
                using (FileStream stream = new FileStream(ConfigPath, FileMode.Create))
                {
                    serializer.Serialize(stream, config);
                }
            }
            catch(Exception ex) { MessageBox.Show(ex.Message); }
        }

        public static void Load()
        {
            try
            {
                // If the file doesn't exist, save default values
                if (!File.Exists(ConfigPath))
                {
                    // Writing the in-memory defaults creates the file, so later loads find it.
                    Save();
                    return;
                }

                // Deserialize and apply values
                XmlSerializer serializer = new XmlSerializer(typeof(UserConfigData));

                // The XmlReader rejects documents containing a DTD and resolves no external
                // resources, so such a file fails to load and its error is shown.
                using (FileStream stream = new FileStream(ConfigPath, FileMode.Open))
                using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    // The fields change only after deserialization succeeds. An element missing
                    // from the file leaves its property null or false, and that value then
                    // replaces the default.
                    var loadedConfig = (UserConfigData)serializer.Deserialize(reader);

                    // Apply loaded values
                    XML_VISIBLE_INCIDENTS_COLUMNS = loadedConfig.XML_VISIBLE_INCIDENTS_COLUMNS;
                    XML_VISIBLE_EVENTS_COLUMNS = loadedConfig.XML_VISIBLE_EVENTS_COLUMNS;
                    XML_VISIBLE_INCIDENT_HISTORY_COLUMNS = loadedConfig.XML_VISIBLE_INCIDENT_HISTORY_COLUMNS;
                    XML_VISIBLE_EVENT_HISTORY_COLUMNS = loadedConfig.XML_VISIBLE_EVENT_HISTORY_COLUMNS;
                    XML_DisplayIncidentImageWithAlarm = loadedConfig.XML_DisplayIncidentImageWithAlarm;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }



    }

    /// <summary>
    /// Instance mirror of the static settings, because XmlSerializer writes public instance
    /// properties and not static fields.
    /// </summary>
    [Serializable]
    public class UserConfigData
    {
        public string XML_VISIBLE_INCIDENTS_COLUMNS { get; set; }
        public string XML_VISIBLE_EVENTS_COLUMNS { get; set; }
        public string XML_VISIBLE_INCIDENT_HISTORY_COLUMNS { get; set; }
        public string XML_VISIBLE_EVENT_HISTORY_COLUMNS { get; set; }
        public bool XML_DisplayIncidentImageWithAlarm { get; set; }
    }
}
