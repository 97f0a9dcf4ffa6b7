// Stand-in for the MaterialSkin UI library, which no package registry here serves: a skin
// manager that paints the forms it manages with the chosen colours, and the form base class.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace MaterialSkin
{
    public enum Primary
    {
        BlueGrey500 = 0x607D8B,
        BlueGrey800 = 0x37474F,
        BlueGrey900 = 0x263238
    }

    public enum Accent
    {
        LightBlue200 = 0x80D8FF
    }

    public enum TextShade
    {
        WHITE = 0xFFFFFF
    }

    public class ColorScheme
    {
        public readonly Color DarkPrimaryColor;

        /// <summary>
        /// Only DarkPrimaryColor is built here, from darkPrimary alone. MaterialSkin's ColorScheme
        /// also builds the primary, light primary, accent and text colours from the other
        /// arguments, which this stub ignores.
        /// </summary>
        public ColorScheme(Primary primary, Primary darkPrimary, Primary lightPrimary, Accent accent, TextShade textShade)
        {
            DarkPrimaryColor = Color.FromArgb(255, Color.FromArgb((int)darkPrimary));
        }
    }

    public class MaterialSkinManager
    {
        public enum Themes
        {
            LIGHT
        }

        public static MaterialSkinManager Instance { get; } = new MaterialSkinManager();

        private readonly List<MaterialForm> forms = new List<MaterialForm>();
        private Themes theme = Themes.LIGHT;
        private ColorScheme colorScheme;

        public Themes Theme
        {
            get { return theme; }
            set { theme = value; Apply(); }
        }

        public ColorScheme ColorScheme
        {
            get { return colorScheme; }
            set { colorScheme = value; Apply(); }
        }

        public void AddFormToManage(MaterialForm materialForm)
        {
            forms.Add(materialForm);
            materialForm.FormClosed += (s, e) => forms.Remove(materialForm);
            Apply();
        }

        private void Apply()
        {
            foreach (MaterialForm form in forms)
            {
                form.BackColor = Color.FromArgb(242, 242, 242);
                if (colorScheme != null)
                {
                    form.ForeColor = colorScheme.DarkPrimaryColor;
                }
            }
        }
    }
}

namespace MaterialSkin.Controls
{
    public class MaterialForm : Form
    {
    }
}
