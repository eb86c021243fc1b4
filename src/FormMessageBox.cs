/*
 * Shows a fixed dialog with a caption, a message and one checkbox, and passes the checkbox state
 * to a caller-supplied ExitEventHandler when OK is pressed. Callers set the texts through the
 * constructor and the callback through RegisterEvent; Cancel only closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// Summary description for FormMessageBox.
	/// </summary>


	public class FormMessageBox : System.Windows.Forms.Form
	{
		#region Method
		/// <summary>
		/// Event field that backs RegisterEvent; it is invoked only from btnOK_Click.
		/// </summary>
		private event ExitEventHandler CallMethod;
		#endregion

		private System.Windows.Forms.RichTextBox txtMessage;
		private System.Windows.Forms.CheckBox chkDump;
		private System.Windows.Forms.GroupBox grpBox;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.Container components;

		public FormMessageBox(string frmName, string disaplyMessage, string chktext)
		{
			InitializeComponent();
			this.Text = frmName;
			this.txtMessage.Text = disaplyMessage;
			this.chkDump.Text = chktext;
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region property
		/// <summary>
		/// Gets or replaces the whole delegate rather than adding to it, so assigning a handler
		/// drops any handler set before.
		/// </summary>
		public ExitEventHandler RegisterEvent
		{
			get
			{

				return this.CallMethod;
			}
			set
			{
				this.CallMethod=value;

			}
		}



		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtMessage = new System.Windows.Forms.RichTextBox();
			this.chkDump = new System.Windows.Forms.CheckBox();
			this.grpBox = new System.Windows.Forms.GroupBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtMessage
			// 
			this.txtMessage.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.txtMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtMessage.Location = new System.Drawing.Point(40, 24);
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.Size = new System.Drawing.Size(208, 32);
			this.txtMessage.TabIndex = 2;
			this.txtMessage.Text = "";
			// 
			// chkDump
			// 
			this.chkDump.Location = new System.Drawing.Point(40, 96);
			this.chkDump.Name = "chkDump";
			this.chkDump.Size = new System.Drawing.Size(176, 24);
			this.chkDump.TabIndex = 3;
			// 
			// grpBox
			// 
			this.grpBox.Location = new System.Drawing.Point(8, 8);
			this.grpBox.Name = "grpBox";
			this.grpBox.Size = new System.Drawing.Size(280, 120);
			this.grpBox.TabIndex = 4;
			this.grpBox.TabStop = false;
			this.grpBox.Enter += new System.EventHandler(this.grpBox_Enter);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(160, 64);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(56, 24);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(96, 64);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(56, 24);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// FormMessageBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(304, 141);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.chkDump,
			this.txtMessage,
			this.btnCancel,
			this.btnOK,
			this.grpBox});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormMessageBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMessageBox_Closing);
			this.Load += new System.EventHandler(this.FormMessageBox_Load);
			this.ResumeLayout(false);

		}

		#endregion

	


		#region Event

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();

		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// OK does not close the dialog; the handler gets true when the box is ticked. It is
			// invoked with no null check, so RegisterEvent must be set before OK is clicked.
			this.RegisterEvent(chkDump.Checked);
		}

		private void FormMessageBox_Load(object sender, System.EventArgs e)
		{
			this.Icon=null;

		}

		private void grpBox_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void FormMessageBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		
		}
		#endregion
	}
}
