/*
 * Dialog that adds a new NVR or edits an existing one and writes it to the database. The
 * constructor applies the Material light theme, fixes the tab order, keeps the passed node as
 * SavedDevice and fills the type list with the RECORDER_ values of DeviceType. On Save,
 * ValidateInputs checks the fields and BuildDeviceFromFormNvr copies them onto SavedDevice or a
 * new Nvr. The name is then checked for clashes and InsertUpdateNVR stores the record. The dialog
 * finally closes with DialogResult.OK so the caller can read SavedDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MaterialSkin;
using System.Net;
using VideoOS.Platform;
using MaterialSkin.Controls;
using RentaZa.DataBase;
using RentaZa.ExternalRecorder;

namespace RentaZa
{
    public partial class FormAddDevices : MaterialForm
    {
        /// <summary>
        /// Null for a new device; when editing, it is the object passed to the constructor, which a
        /// save updates in place.
        /// </summary>
        public Devices SavedDevice { get; private set; }
        public List<Channel> SavedChannels { get; private set; }
        public Comman.UserDetails mUserDetails { get; private set; }

        public bool Result = false;
        public FormAddDevices(Comman.UserDetails userDetails,Devices node = null)
        {
            InitializeComponent();

            var skinManager = MaterialSkinManager.Instance;
            skinManager.AddFormToManage(this);
            skinManager.Theme = MaterialSkinManager.Themes.LIGHT;

            skinManager.ColorScheme = new ColorScheme(
                Primary.BlueGrey800,  // main color
                Primary.BlueGrey900,  // darker shade of main color
                Primary.BlueGrey500,  // lighter shade of main color
                Accent.LightBlue200,  // accent color
                TextShade.WHITE     // text color
            );

            // Overrides the Designer's tab indexes so Tab moves through name, IP, user, password,
            // Save, Clear; the type combo box keeps its Designer index 21, after these.
            tb_DeviceName.TabIndex = 0;
            tb_IpAddress.TabIndex = 1;
            tb_UserName.TabIndex = 2;
            tb_Password.TabIndex = 3;

            
            bt_SaveNvrs.TabIndex = 4;
            bt_ClearNvrs.TabIndex = 5;

            SavedDevice = node;
            cB_DeviceType.Items.Clear();
            mUserDetails = userDetails;

            // Binding a list of boxed DeviceType values makes SelectedItem a DeviceType, which
            // BuildDeviceFromFormNvr casts to int. The filter keeps only values 1, 3, 5, 7 and 9,
            // the recorder types Factory_Devices can build.
            cB_DeviceType.DataSource = (from DeviceType x in Enum.GetValues(typeof(DeviceType))
                           where x.ToString().StartsWith("RECORDER")
                           select x).ToList();

        }

        /// <summary>
        /// These numbers are saved to the database and later read by Factory_Devices as
        /// FormAddDevices.DeviceType. Do not renumber them.
        /// </summary>
        public enum DeviceType
        {
            RECORDER_CPPLUS_INDIGO_NVR_1_0_0 = 1,
            /// <summary>
            /// Odd values are recorders and even values the matching channels; each channel value
            /// is its recorder's value plus one.
            /// </summary>
            CHANNEL_CPPLUS_INDIGO_NVR_1_0_0 = 2,
            RECORDER_CPPLUS_ORANGE_NVR_1_0_0 = 3,
            CHANNEL_CPPLUS_ORANGE_NVR_1_0_0 = 4,
            RECORDER_HIKVISION_NVR_1_0_0 = 5,
            CHANNEL_HIKVISION_NVR_1_0_0 = 6,
            RECORDER_UNV_NVR_1_0_0 = 7,
            CHANNEL_UNV_NVR_1_0_0 = 8,
            RECORDER_Dahua_NVR_v1_0_0 = 9,
            CHANNEL_Dahua_NVR_v1_0_0 = 10
        }
        private void FormAddDevices_Load(object sender, EventArgs e)
        {
            try
            {


            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.ExceptionHandler("Form Load", ex);
            }
        }


        /// <summary>
        /// Clears the four text boxes; the chosen device type stays as it is.
        /// </summary>
        private void bt_Clear_Click(object sender, EventArgs e)
        {
            try
            {
                tb_DeviceName.Clear();
                tb_IpAddress.Clear();
                tb_UserName.Clear();
                tb_Password.Clear();

            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.ExceptionHandler("Clear MaterialFlatButton", ex);
            }
        }
        public class ComboBoxItem
        {
            public string Text { get; }
            public bool Value { get; }

            public ComboBoxItem(string text, bool value)
            {
                Text = text;
                Value = value;
            }

            public override string ToString()
            {
                return Text;
            }
        }
        public class LicInfo
        {
            public int Id { get; set; }
            public DeviceType Type { get; set; }
        }
        private void bt_SaveDevice_Click(object sender, EventArgs e)
        {
            try
            {
               

                // Validate inputs
                string validationError;
                // A failed check shows the first problem found and leaves the form open with its
                // text intact.
                if (!ValidateInputs(out validationError))
                {
                    MessageBox.Show(validationError, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

              
                SavedDevice = BuildDeviceFromFormNvr();
                // The name must be free; an edited device may keep its own.
                Devices sameName = DataBase.DataBase.GetDeviceByName(SavedDevice.Name);
                // A new Nvr has ID 0, so any existing device with that name blocks it; when
                // editing, a match that carries the device's own ID is allowed.
                if (sameName != null && sameName.ID != SavedDevice.ID)
                {
                    MessageBox.Show("Device already exists.", "Failed",  MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The returned ID is copied only when positive, so on a zero or negative result an
                // edited device keeps its existing ID.
                int id = DataBase.DataBase.InsertUpdateNVR(SavedDevice as Nvr);
                if(id > 0)
                    SavedDevice.ID = id;
                MessageBox.Show("Device saved successfully.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Setting DialogResult before Close lets a caller using ShowDialog tell a save
                // from a cancel; any exception above skips this and leaves the dialog open.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.ExceptionHandler("Save Device Error: ", ex);
            }
        }

        /// <summary>
        /// Edits the existing record in place when one was passed in, keeping its ID and ParentId;
        /// otherwise it creates a top-level Nvr (ParentId 0) with ID left at its default 0. Text
        /// fields are trimmed, and UserId comes from the user details given to the constructor.
        /// </summary>
        private Devices BuildDeviceFromFormNvr()
        {
            if (SavedDevice != null)
            {
                Nvr nvr = SavedDevice as Nvr;
                nvr.Name = tb_DeviceName.Text.Trim();
                nvr.DeviceType = (int)(DeviceType)cB_DeviceType.SelectedItem;
                nvr.IPAddress = tb_IpAddress.Text.Trim();
                nvr.Username = tb_UserName.Text.Trim();
                nvr.Password = tb_Password.Text.Trim();
                nvr.UserId = mUserDetails.UserId;
    
                return SavedDevice;
            }

            return new Nvr
            {
                DeviceType = (int)(DeviceType)cB_DeviceType.SelectedItem,
                ParentId = 0,
                Name = tb_DeviceName.Text.Trim(),
                IPAddress = tb_IpAddress.Text.Trim(),
                Username = tb_UserName.Text.Trim(),
                Password = tb_Password.Text.Trim(),
                UserId = mUserDetails.UserId
            };
        }



        private void Devices_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private bool ValidateInputs(out string errorMessage)
        {
            errorMessage = string.Empty;

            // Whitespace-only fields count as empty.
            if (string.IsNullOrWhiteSpace(tb_DeviceName.Text) ||
                string.IsNullOrWhiteSpace(tb_IpAddress.Text) ||
                string.IsNullOrWhiteSpace(tb_UserName.Text) ||
                string.IsNullOrWhiteSpace(tb_Password.Text))
            {
                errorMessage = "Please fill in all required fields.";
                return false;
            }

            // Validate IP address and port
            if (!tb_IpAddress.Text.Contains(":"))
            {
                errorMessage = "IP Address must be in format IP:Port (e.g., 192.168.1.10:554)";
                return false;
            }

            string[] ipParts = tb_IpAddress.Text.Split(':');
            IPAddress ipAddress;
            ushort port;

            if (!IPAddress.TryParse(ipParts[0], out ipAddress) ||
                !ushort.TryParse(ipParts[1], out port))
            {
                errorMessage = "Invalid IP address or port.";
                return false;
            }

            return true;
           
        }
    }
}
