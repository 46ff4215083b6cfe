/*
 * Runs a log-in attempt when the button is pressed and tells three outcomes apart: Login throws,
 * Login returns but IsAuthenticated is false, or the user is authenticated. Only the last outcome
 * sets DialogResult.OK, closes the form and then runs the callback.
 */
using System;
using System.Windows.Forms;

namespace CadExporter
{
    /// <summary>
    /// Asks for the user name and password and logs in through the API. Once logged in it closes
    /// and calls onLoggedIn; a refused log-in is said in the form, which stays open. Closing it
    /// without logging in calls nothing.
    /// </summary>
    class LoginForm : Form
    {
        private readonly SolmenoApi api;
        private readonly Action onLoggedIn;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mainLayout;
        private Label lblUsername;
        private TextBox txtUsername;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblError;
        private Button btnLogin;

        public LoginForm(SolmenoApi api, Action onLoggedIn)
        {
            InitializeComponent();
            this.api = api;
            this.onLoggedIn = onLoggedIn;
        }

        private void BtnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                api.Login(txtUsername.Text, txtPassword.Text);
            }
            catch (Exception ex)
            {
                // GetBaseException gives the innermost exception, so a wrapped error shows its own
                // message rather than the wrapper's.
                lblError.Text = "Přihlášení selhalo: " + ex.GetBaseException().Message;
                return;
            }

            if (api.IsAuthenticated())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
                // Runs after Close and outside the try, so an exception from the callback is not
                // shown in lblError.
                onLoggedIn();
            }
            else
            {
                lblError.Text = "Špatné uživatelské jméno nebo heslo.";
                // Only the password is cleared, so the user name stays for the next try.
                txtPassword.Clear();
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
            this.lblUsername = new Label();
            this.txtUsername = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.lblError = new Label();
            this.btnLogin = new Button();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.lblUsername, 0, 0);
            this.mainLayout.Controls.Add(this.txtUsername, 1, 0);
            this.mainLayout.Controls.Add(this.lblPassword, 0, 1);
            this.mainLayout.Controls.Add(this.txtPassword, 1, 1);
            this.mainLayout.Controls.Add(this.lblError, 0, 2);
            this.mainLayout.Controls.Add(this.btnLogin, 1, 3);
            this.mainLayout.SetColumnSpan(this.lblError, 2);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 4;
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.mainLayout.TabIndex = 0;
            // 
            // lblUsername
            // 
            this.lblUsername.Anchor = AnchorStyles.Left;
            this.lblUsername.AutoSize = true;
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Text = "Uživatelské jméno:";
            // 
            // txtUsername
            // 
            this.txtUsername.Dock = DockStyle.Fill;
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.Anchor = AnchorStyles.Left;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Heslo:";
            // 
            // txtPassword
            // 
            this.txtPassword.Dock = DockStyle.Fill;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.TabIndex = 1;
            // 
            // lblError
            // 
            this.lblError.Dock = DockStyle.Fill;
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Name = "lblError";
            // 
            // btnLogin
            // 
            this.btnLogin.Anchor = AnchorStyles.Right;
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(110, 25);
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Text = "Přihlásit";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new EventHandler(this.BtnLogin_Click);
            // 
            // LoginForm
            // 
            this.AcceptButton = this.btnLogin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 150);
            this.Controls.Add(this.mainLayout);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Přihlášení";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
