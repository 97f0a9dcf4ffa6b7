/*
 * Checks that licensing refuses to start both with the shipped License.json and with an invalid
 * key written into it. It also checks that the licence window shows the machine id, rejects a bad
 * key and refuses to close. Both tests read the shipped file first and leave it unchanged: the
 * first restores it in finally, and the second asserts it was never written.
 */
using RentaZa.Comman;
using RentaZa.PlayBack;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RentaZa.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void StartIsRefusedWithOrWithoutAStoredKey()
        {
            string path = Path.Combine(Theams.GetDllPath(), "License.json");
            string shipped = File.ReadAllText(path);
            try
            {
                // Verify is given an empty argument both times, and it must refuse whatever the
                // key file holds.
                Assert.False(LicenseManager.Verify(""));
                File.WriteAllText(path, "{\"LicenseKey\": \"ANY-KEY\"}");
                Assert.False(LicenseManager.Verify(""));
            }
            finally
            {
                File.WriteAllText(path, shipped);
            }
        }

        [Fact]
        public void LicenceWindowShowsTheMachineIdRefusesKeysAndWillNotClose()
        {
            string path = Path.Combine(Theams.GetDllPath(), "License.json");
            string shipped = File.ReadAllText(path);
            using (var boxes = new MessageBoxes())
            {
                var form = new Form_LicenseUpdate();
                form.Show();

                Ui.Find<Button>(form, "bt_GernaterKey").PerformClick();
                // The generated text must equal the machine id, and that id must not be empty.
                Assert.Equal(Generate.GetMachineId(), Ui.Find<TextBox>(form, "tb_GernaterKey").Text);
                Assert.NotEmpty(Generate.GetMachineId());

                Ui.Find<TextBox>(form, "tb_LicenseKey").Text = "ANY-KEY";
                Ui.Find<Button>(form, "bt_SaveKey").PerformClick();
                Assert.Contains("Invalid License Key!", boxes.Texts);

                form.Close();
                // Closing is refused with a message, so the form stays visible and the test
                // disposes it itself.
                Assert.True(Ui.WaitFor(() => boxes.Texts.Contains("Please save a valid license key before closing!")));
                Assert.True(form.Visible);
                Assert.Equal(shipped, File.ReadAllText(path));
                form.Dispose();
            }
        }
    }
}
