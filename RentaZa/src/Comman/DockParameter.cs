/*
 * Immutable holder for a dock style, a zDockMode, the host container's dock style and a width and
 * height, all fixed in the constructor.
 */
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace RentaZa.Comman
{
    public class DockParameter
    {
        /// <summary>
        /// Backing fields for the read-only properties below; nothing else writes them after
        /// construction.
        /// </summary>
        DockStyle m_dockStyle;
        zDockMode m_zDockMode;
        DockStyle m_hostContainerDock;

        /// <summary>
        /// Width of the container
        /// </summary>
        public readonly int width;
        /// <summary>
        /// Heigth of the container
        /// </summary>
        public readonly int height;
        public DockParameter(DockStyle dockStyle, zDockMode zDockMode, DockStyle hostContainerDock
            , int width_, int height_)
        {
            m_dockStyle = dockStyle;
            m_zDockMode = zDockMode;
            m_hostContainerDock = hostContainerDock;
            width = width_; height = height_;
        }

        public DockStyle Dock_Style
        {
            get
            {
                return m_dockStyle;
            }
        }

        public zDockMode Dock_Mode
        {
            get
            {
                return m_zDockMode;
            }
        }

        public DockStyle HostContainerDock
        {
            get
            {
                return m_hostContainerDock;
            }

        }
    }
}
