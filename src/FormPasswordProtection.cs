/*
 * A modal dialog with two masked boxes and OK/Cancel buttons. Cancel closes it through its
 * DialogResult and leaves the stored password unchanged.
 */
using System;
using System.Windows.Forms;
using RENBEMEX.Common;

namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// Asks for the subscribers' password twice. OK with two equal, non-empty values stores it in
	/// Constants, which the caller saves with Constants.xml.
	/// </summary>
	public class FormPasswordProtection : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelPassword;
		private System.Windows.Forms.Label labelConfirm;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.TextBox textBoxConfirm;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public FormPasswordProtection()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelPassword = new System.Windows.Forms.Label();
			this.labelConfirm = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.textBoxConfirm = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(12, 15);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(120, 20);
			this.labelPassword.Text = "Password :";
			this.labelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelConfirm
			// 
			this.labelConfirm.Location = new System.Drawing.Point(12, 45);
			this.labelConfirm.Name = "labelConfirm";
			this.labelConfirm.Size = new System.Drawing.Size(120, 20);
			this.labelConfirm.Text = "Confirm Password :";
			this.labelConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(140, 15);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(140, 20);
			// 
			// textBoxConfirm
			// 
			this.textBoxConfirm.Location = new System.Drawing.Point(140, 45);
			this.textBoxConfirm.Name = "textBoxConfirm";
			this.textBoxConfirm.PasswordChar = '*';
			this.textBoxConfirm.Size = new System.Drawing.Size(140, 20);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(124, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(205, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "&Cancel";
			// 
			// FormPasswordProtection
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 115);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.labelConfirm);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.textBoxConfirm);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Password Protection";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// An empty first box, or any difference between the boxes (including case), shows a
			// message and keeps the dialog open.
			if (textBoxPassword.Text.Length == 0 || textBoxPassword.Text != textBoxConfirm.Text)
			{
				MessageBox.Show("Please enter the same, non-empty password in both boxes!!!", this.Text);
				return;
			}
			// Set before DialogResult, so a caller that sees OK finds the new value already in
			// Constants.
			Constants.ConstantsObj.MIS_PASSWORD = textBoxPassword.Text;
			// The OK button has no DialogResult of its own, so only this assignment closes the
			// dialog; a rejected entry leaves it open.
			this.DialogResult = DialogResult.OK;
		}
	}
}
