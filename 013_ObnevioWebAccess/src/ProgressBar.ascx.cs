/*
 * Provides a progress bar user control whose look is held in settable properties with defaults:
 * size, text height, three colors and a display mode. The properties are plain field wrappers with
 * no checks. On each load, OnLoad sets the two protected direction fields from the language string
 * table.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
    public class ProgressBar : System.Web.UI.UserControl
    {
        /// <summary>
        /// Defaults apply until a setter overrides them; setters store any value unchanged,
        /// including zero, negative or null.
        /// </summary>
        private int m_width = 300;
        private int m_height = 16;
        private int m_textheight = 15;
        private string m_backgroundColor = "grey";
        private string m_foregroundColor = "blue";
        private string m_textColor = "rgb(240, 255, 255)";
        /// <summary>
        /// Empty by default; nothing in this class reads the mode itself.
        /// </summary>
        private string m_displayMode = "" ;

        public string DisplayMode
        {
            get
            {
                return m_displayMode;
            }
            set
            {
                m_displayMode = value ;
            }
        }

        public int Width
        {
            get
            {
                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        public int Height
        {
            get
            {
                return m_height;
            }
            set
            {
                m_height = value;
            }
        }

        public int TextHeight
        {
            get
            {
                return m_textheight;
            }
            set
            {
                m_textheight = value;
            }
        }

        public string BackgroundColor
        {
            get
            {
                return m_backgroundColor;
            }
            set
            {
                m_backgroundColor = value;
            }
        }

        public string ForegroundColor
        {
            get
            {
                return m_foregroundColor;
            }
            set
            {
                m_foregroundColor = value;
            }
        }

        public string TextColor
        {
            get
            {
                return m_textColor;
            }
            set
            {
                m_textColor = value;
            }
        }

        /// <summary>
        /// Both stay null until OnLoad runs, and after it they always hold opposite sides.
        /// </summary>
        protected string hDirection;
        protected string opposite_hDirection;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // determine alignment direction for language
            if (StringTable.GetString("_DIRECTION")=="rtl")
            {
                hDirection = "right";
                opposite_hDirection = "left";
            }
            else
            {
                hDirection = "left";
                opposite_hDirection = "right";
            }
        }
    }
}
