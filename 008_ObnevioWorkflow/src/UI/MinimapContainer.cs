/*
 * Hosts a single Minimap docked to fill the control and exposes it through IMinimapContainer as an
 * IMinimap; the constructor sets its Key to "Minimap".
 */
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class MinimapContainer : Obnevio.UI.BackendUserControl, IMinimapContainer
    {
        // Member vars
        private System.ComponentModel.IContainer components;
        private Minimap uxMinimap;

        public Obnevio.Workflow.ComponentModel.IMinimap Minimap
        {
            get
            {
                return this.uxMinimap;
            }
        }

        // Construct / Destruct

        public MinimapContainer()
        {
            this.InitializeComponent();
            this.Key = "Minimap";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.uxMinimap = new Minimap();
            this.SuspendLayout();
            // 
            // uxMinimap
            // 
            this.uxMinimap.BackColor = SystemColors.AppWorkspace;
            this.uxMinimap.Dock = DockStyle.Fill;
            this.uxMinimap.Location = new Point(0, 0);
            this.uxMinimap.Margin = new Padding(0, 0, 0, 3);
            this.uxMinimap.MinimumSize = new Size(48, 48);
            this.uxMinimap.Name = "uxMinimap";
            this.uxMinimap.Padding = new Padding(12);
            this.uxMinimap.ShowToolTips = true;
            this.uxMinimap.Size = new Size(150, 150);
            this.uxMinimap.TabIndex = 0;
            this.uxMinimap.Target = null;
            // 
            // MinimapContainer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.AppWorkspace;
            this.Controls.Add(this.uxMinimap);
            this.Name = "MinimapContainer";
            this.ResumeLayout(false);
        }
    }
}
