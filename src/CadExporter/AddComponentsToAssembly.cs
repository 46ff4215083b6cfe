/*
 * Shows one row per component of the preview: its drawing name, its configuration name and a
 * quantity spinner. The rows sit under the header row that InitializeComponent puts in row 0. Each
 * spinner's handler writes into that component's Quantity as soon as the value changes. So the
 * preview keeps the edits even when the dialog is closed without OK, and the OK button only
 * returns DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace CadExporter
{
    /// <summary>
    /// Offers the welded components that reference a welded assembly configuration. Each chosen
    /// quantity is written straight back into preview.Components; 0 leaves a component out.
    /// </summary>
    public class AddComponentsToAssembly : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mainLayout;
        private Label lblAssembly;
        private TableLayoutPanel tblComponents;
        private Label lblDrawingHeader;
        private Label lblConfigurationHeader;
        private Label lblQuantityHeader;
        private Button btnOk;

        public AddComponentsToAssembly(AssemblyWithWeldedComponentsPreview preview)
        {
            InitializeComponent();
            lblAssembly.Text = "Sestava: " + preview.Assembly.Name + ", konfigurace: " + preview.AssemblyConfiguration.ConfigurationName;

            for (int i = 0; i < preview.Components.Count; i++)
            {
                ComponentPreview component = preview.Components[i];
                // Minimum and Maximum come before Value in the initializer, because a Quantity
                // outside 0 to 50000 makes the Value setter throw.
                NumericUpDown quantity = new NumericUpDown
                {
                    Name = "quantity" + i,
                    Minimum = 0,
                    Maximum = 50000,
                    Value = component.Quantity,
                    Width = 75,
                    Anchor = AnchorStyles.Left
                };
                // component is declared inside the loop, so each handler writes to its own row's
                // component and not to the last one.
                quantity.ValueChanged += (sender, e) => component.Quantity = (int)quantity.Value;
                tblComponents.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                // Row i + 1 skips the header row: the first component, i = 0, lands in row 1, and
                // its row style was added just above.
                tblComponents.Controls.Add(new Label { Text = component.Drw.Name, AutoSize = true, Anchor = AnchorStyles.Left }, 0, i + 1);
                tblComponents.Controls.Add(new Label { Text = component.Cfg.ConfigurationName, AutoSize = true, Anchor = AnchorStyles.Left }, 1, i + 1);
                tblComponents.Controls.Add(quantity, 2, i + 1);
            }
        }

        // cleaning up resources
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainLayout = new TableLayoutPanel();
            this.lblAssembly = new Label();
            this.tblComponents = new TableLayoutPanel();
            this.lblDrawingHeader = new Label();
            this.lblConfigurationHeader = new Label();
            this.lblQuantityHeader = new Label();
            this.btnOk = new Button();
            this.mainLayout.SuspendLayout();
            this.tblComponents.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.AutoScroll = true;
            this.mainLayout.ColumnCount = 1;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.lblAssembly, 0, 0);
            this.mainLayout.Controls.Add(this.tblComponents, 0, 1);
            this.mainLayout.Controls.Add(this.btnOk, 0, 2);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 3;
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.mainLayout.TabIndex = 0;
            // 
            // lblAssembly
            // 
            this.lblAssembly.Anchor = AnchorStyles.Left;
            this.lblAssembly.AutoSize = true;
            this.lblAssembly.Name = "lblAssembly";
            // 
            // tblComponents
            // 
            this.tblComponents.AutoSize = true;
            this.tblComponents.ColumnCount = 3;
            this.tblComponents.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            this.tblComponents.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tblComponents.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tblComponents.Controls.Add(this.lblDrawingHeader, 0, 0);
            this.tblComponents.Controls.Add(this.lblConfigurationHeader, 1, 0);
            this.tblComponents.Controls.Add(this.lblQuantityHeader, 2, 0);
            this.tblComponents.Dock = DockStyle.Top;
            this.tblComponents.Name = "tblComponents";
            this.tblComponents.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tblComponents.TabIndex = 0;
            // 
            // lblDrawingHeader
            // 
            this.lblDrawingHeader.AutoSize = true;
            this.lblDrawingHeader.Name = "lblDrawingHeader";
            this.lblDrawingHeader.Text = "Výkres";
            // 
            // lblConfigurationHeader
            // 
            this.lblConfigurationHeader.AutoSize = true;
            this.lblConfigurationHeader.Name = "lblConfigurationHeader";
            this.lblConfigurationHeader.Text = "Konfigurace";
            // 
            // lblQuantityHeader
            // 
            this.lblQuantityHeader.AutoSize = true;
            this.lblQuantityHeader.Name = "lblQuantityHeader";
            this.lblQuantityHeader.Text = "Počet";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Right;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(110, 25);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Přidat";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // AddComponentsToAssembly
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 320);
            this.Controls.Add(this.mainLayout);
            this.MinimizeBox = false;
            this.Name = "AddComponentsToAssembly";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Přidání svařovaných dílů do sestavy";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.tblComponents.ResumeLayout(false);
            this.tblComponents.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
