/*
 * Each static Show overload fills in a missing caption or icon and ends in the four-argument one.
 * That overload builds the form, shows it modal and returns the DialogResult of the button
 * pressed. All three buttons always exist; the constructor only switches their visibility and
 * chooses which of them Enter and Escape press.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CadExporter
{
    /// <summary>
    /// A message box for long texts, such as stack traces or lists of drawings: the text scrolls.
    /// Only OK and YesNo buttons are offered; any other choice shows OK.
    /// </summary>
    public class ScrollableMessageBox : Form
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mainLayout;
        private PictureBox pbIcon;
        private TextBox txtMessage;
        private FlowLayoutPanel pnlButtons;
        private Button btnOk;
        private Button btnYes;
        private Button btnNo;

        public ScrollableMessageBox(string text, string caption, MessageBoxButtons buttons, Icon icon)
        {
            InitializeComponent();
            this.Text = caption;
            txtMessage.Text = text;
            if (icon != null)
            {
                pbIcon.Image = icon.ToBitmap();
            }
            pbIcon.Visible = icon != null;
            // Only YesNo counts as a choice here: OKCancel, for example, gives yesNo false and
            // shows just OK.
            bool yesNo = buttons == MessageBoxButtons.YesNo;
            btnOk.Visible = !yesNo;
            btnYes.Visible = yesNo;
            btnNo.Visible = yesNo;
            this.AcceptButton = yesNo ? btnYes : btnOk;
            // With OK only, Escape also presses OK and returns OK; closing through the title bar
            // still returns Cancel.
            this.CancelButton = yesNo ? btnNo : btnOk;
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons)
        {
            return Show(text, "CadExporter", buttons, null);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, null);
        }

        /// <summary>
        /// Shown modal with no owner, so it can be called from a worker thread too.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, Icon icon)
        {
            // ShowDialog returns before using disposes the form, so the result is not lost to
            // disposal.
            using (ScrollableMessageBox box = new ScrollableMessageBox(text, caption, buttons, icon))
            {
                return box.ShowDialog();
            }
        }

        // cleaning up resources
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons go into a right-to-left flow in the order No, Yes, OK, so No sits at the right
        /// edge with Yes beside it, and hidden buttons take no space.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainLayout = new TableLayoutPanel();
            this.pbIcon = new PictureBox();
            this.txtMessage = new TextBox();
            this.pnlButtons = new FlowLayoutPanel();
            this.btnOk = new Button();
            this.btnYes = new Button();
            this.btnNo = new Button();
            this.mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.pbIcon, 0, 0);
            this.mainLayout.Controls.Add(this.txtMessage, 1, 0);
            this.mainLayout.Controls.Add(this.pnlButtons, 0, 1);
            this.mainLayout.SetColumnSpan(this.pnlButtons, 2);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 2;
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.mainLayout.TabIndex = 0;
            // 
            // pbIcon
            // 
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(32, 32);
            this.pbIcon.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbIcon.TabStop = false;
            // 
            // txtMessage
            // 
            this.txtMessage.Dock = DockStyle.Fill;
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = ScrollBars.Both;
            this.txtMessage.WordWrap = false;
            this.txtMessage.TabIndex = 1;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnNo);
            this.pnlButtons.Controls.Add(this.btnYes);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Dock = DockStyle.Fill;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 25);
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(90, 25);
            this.btnYes.Text = "Ano";
            this.btnYes.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(90, 25);
            this.btnNo.Text = "Ne";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // ScrollableMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 350);
            this.Controls.Add(this.mainLayout);
            this.MinimizeBox = false;
            this.Name = "ScrollableMessageBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
