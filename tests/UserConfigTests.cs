/*
 * Checks that UserConfig's static settings round-trip through UserConfig.xml in the startup
 * folder. Save writes the current values, and Load reads them back over changed ones. When the
 * file is missing, Load writes the current values out instead.
 */
using RentaZa.Comman;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RentaZa.Tests
{
    public class UserConfigTests
    {
        [Fact]
        public void SavedColumnsComeBackOnLoad()
        {
            string file = Path.Combine(Application.StartupPath, "UserConfig.xml");
            UserConfig.XML_VISIBLE_EVENTS_COLUMNS = "1@Time,5@Message";
            UserConfig.XML_DisplayIncidentImageWithAlarm = false;
            UserConfig.Save();
            Assert.True(File.Exists(file));

            UserConfig.XML_VISIBLE_EVENTS_COLUMNS = "changed";
            UserConfig.XML_DisplayIncidentImageWithAlarm = true;
            UserConfig.Load();

            Assert.Equal("1@Time,5@Message", UserConfig.XML_VISIBLE_EVENTS_COLUMNS);
            Assert.False(UserConfig.XML_DisplayIncidentImageWithAlarm);
        }

        [Fact]
        public void LoadWithoutAFileWritesTheCurrentValues()
        {
            string file = Path.Combine(Application.StartupPath, "UserConfig.xml");
            // Deleting the file sends Load down its missing-file path, and the assertion then
            // looks for the value set just before in the written XML.
            File.Delete(file);
            UserConfig.XML_VISIBLE_EVENT_HISTORY_COLUMNS = "1@Time";
            UserConfig.Load();

            Assert.Contains("<XML_VISIBLE_EVENT_HISTORY_COLUMNS>1@Time<", File.ReadAllText(file));
        }
    }
}
