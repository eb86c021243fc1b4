/*
 * Shows notification messages in a read-only log window. The constructor subscribes to the static
 * Notifier.Notification event, and each message is appended to the text box on the UI thread.
 * Closing only hides the window, so one instance and its subscription stay alive and keep
 * collecting text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using RENBEMEX.Common;
using System.Data.SqlClient;

namespace RENBEMEX.MIS.UI
{
	public class FormNotifierLogs : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxLog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public FormNotifierLogs()
		{
			// Writes the creating thread's hash code to the console so it can be compared with the
			// threads that raise notifications.
			Console.WriteLine("Thread Id : " + System.Threading.Thread.CurrentThread.GetHashCode());	

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Subscribes after InitializeComponent so textBoxLog exists before the first message
			// can arrive; nothing here unsubscribes, so the handler stays attached while the form
			// is hidden.
			Notifier.Notification+=new NotificationEventHandler(Notifier_Notification);
		}
		private void Notifier_Notification( object sender,NotificationEventArgs e )
		{
			// When raised off the UI thread, the handler calls itself again through a blocking
			// Invoke, with the form as sender; that second call takes the else branch.
			if( this.InvokeRequired )
			{
				NotificationEventHandler objDelegate = new NotificationEventHandler(Notifier_Notification);
				this.Invoke( objDelegate,new Object[]{this,e});
			}
			else
			{
				// AppendText adds no separator, so any line break has to come in e.Message.
				textBoxLog.AppendText(e.Message);
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNotifierLogs));
			this.textBoxLog = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBoxLog
			// 
			this.textBoxLog.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.textBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxLog.Font = new System.Drawing.Font("Courier New", (float)(10.2), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxLog.ForeColor = System.Drawing.Color.Black;
			this.textBoxLog.Location = new System.Drawing.Point(0, 0);
			this.textBoxLog.Multiline = true;
			this.textBoxLog.Name = "textBoxLog";
			this.textBoxLog.ReadOnly = true;
			this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxLog.TabIndex = 0;
			this.textBoxLog.Size = new System.Drawing.Size(454, 379);
			this.textBoxLog.WordWrap = false;
			// 
			// FormNotifierLogs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(454, 379);
			this.Controls.Add(this.textBoxLog);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormNotifierLogs";
			this.Text = "Logs";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormNotifierLogs_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
			private void FormNotifierLogs_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the close and hiding keeps the text already logged for the next time the
			// window is shown.
			e.Cancel = true;
			this.Hide();
		}
	}
}
