/*
 * Shows an AppConfig as a read-only settings view. A two-node tree switches between an
 * InfoReceiver box and an InfoDistributor box, and each box holds read-only text boxes, disabled
 * combos and check boxes, plus a list of UDP profiles. InitializeApp rebuilds the tree and refills
 * every control from Config. It runs in the constructor, on Load and on every visibility change.
 * Closing the form is cancelled and the form is hidden instead, so one instance is reused and is
 * reloaded each time it is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;
using System.IO;
using RENBEMEX.Common;

namespace RENBEMEX.MIS.UI
{
	// Handles Configuration Forms
	public class FormConfiguration : System.Windows.Forms.Form
	{
		#region Private fields ...
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBoxInfoReceiver;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TreeView treeViewConfiguration;
		private System.Windows.Forms.ImageList imageListTree;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxTCPConfigurationIPAddress;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxTCPConfigurationPort;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxOMSConfigurationPort;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxOMSConfigurationIPAddress;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textBoxDBServer;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxMSMQPath;
		private System.Windows.Forms.Label label4;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelSBS;
		private System.Windows.Forms.Panel panelMIS;
		private System.Windows.Forms.ComboBox comboBoxStartUpMode;
		private System.Windows.Forms.TextBox textBoxMSMQFormat;
		private System.Windows.Forms.TextBox textBoxDatabase;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox textBoxUserId;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox textBoxRecoveryMSMQPath;
		private System.Windows.Forms.TextBox textBoxRecoveryMSMQFormat;
		private System.Windows.Forms.GroupBox groupBoxInfoDistributor;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.ComboBox comboBoxDistributorMode;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox textBoxLocalIPAddress;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox textBoxLocalPort;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox textBoxMaximumAllowedSubscribers;
		private System.Windows.Forms.Panel panelTCPIP;
		private System.Windows.Forms.ListView listViewUDPProfile;
		private System.Windows.Forms.Panel panelUDP;
		private System.Windows.Forms.CheckBox checkBoxTCPCompressData;
		private System.Windows.Forms.CheckBox checkBoxUDPCompressData;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		#endregion
		#region Public Properties
		/// <summary>
		/// Backing field for Config. InitializeApp reads it each time it runs, so a new AppConfig
		/// assigned through Config appears at the next Load or visibility change, not at once.
		/// </summary>
		private AppConfig m_Config;
		public AppConfig Config
		{
			get
			{
				return m_Config;
			}
			set
			{
				m_Config = value;
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// The config is stored before InitializeApp runs, because InitializeApp reads this.Config.
		/// If Config is null, the load methods fail with NullReferenceException when they read
		/// Config.Mode.
		/// </summary>
		public FormConfiguration(AppConfig Config) 
		{
			// store the app config reference
			m_Config = Config;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			InitializeApp();
		}
		#endregion	
		#region Dispose implementation
		/// <summary>
		/// The designer container also owns imageListTree, so disposing it releases the tree images
		/// along with the form.
		/// </summary>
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
		#endregion
		#region Windows Designer generated implementation
		// NOTE: MODIFYING THIS METHOD MAY RENDER THE DESIGNER UNSTABLE!!
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormConfiguration));
			this.treeViewConfiguration = new System.Windows.Forms.TreeView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBoxInfoDistributor = new System.Windows.Forms.GroupBox();
			this.panelUDP = new System.Windows.Forms.Panel();
			this.label18 = new System.Windows.Forms.Label();
			this.listViewUDPProfile = new System.Windows.Forms.ListView();
			this.checkBoxUDPCompressData = new System.Windows.Forms.CheckBox();
			this.panelTCPIP = new System.Windows.Forms.Panel();
			this.label17 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.textBoxMaximumAllowedSubscribers = new System.Windows.Forms.TextBox();
			this.checkBoxTCPCompressData = new System.Windows.Forms.CheckBox();
			this.label14 = new System.Windows.Forms.Label();
			this.textBoxLocalIPAddress = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.textBoxLocalPort = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.comboBoxDistributorMode = new System.Windows.Forms.ComboBox();
			this.groupBoxInfoReceiver = new System.Windows.Forms.GroupBox();
			this.panelMIS = new System.Windows.Forms.Panel();
			this.label10 = new System.Windows.Forms.Label();
			this.textBoxRecoveryMSMQFormat = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.textBoxRecoveryMSMQPath = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.textBoxUserId = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxDatabase = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.textBoxDBServer = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textBoxOMSConfigurationPort = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxOMSConfigurationIPAddress = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxMSMQFormat = new System.Windows.Forms.TextBox();
			this.textBoxMSMQPath = new System.Windows.Forms.TextBox();
			this.panelSBS = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxTCPConfigurationPort = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxTCPConfigurationIPAddress = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.comboBoxStartUpMode = new System.Windows.Forms.ComboBox();
			this.imageListTree = new System.Windows.Forms.ImageList(this.components);
			this.panel1.SuspendLayout();
			this.groupBoxInfoDistributor.SuspendLayout();
			this.panelUDP.SuspendLayout();
			this.panelTCPIP.SuspendLayout();
			this.groupBoxInfoReceiver.SuspendLayout();
			this.panelMIS.SuspendLayout();
			this.panelSBS.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewConfiguration
			// 
			this.treeViewConfiguration.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeViewConfiguration.ImageIndex = -1;
			this.treeViewConfiguration.Name = "treeViewConfiguration";
			this.treeViewConfiguration.SelectedImageIndex = -1;
			this.treeViewConfiguration.Size = new System.Drawing.Size(150, 470);
			this.treeViewConfiguration.TabIndex = 0;
			this.treeViewConfiguration.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewConfiguration_AfterSelect);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(150, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(6, 470);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBoxInfoDistributor);
			this.panel1.Controls.Add(this.groupBoxInfoReceiver);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(156, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(495, 470);
			this.panel1.TabIndex = 2;
			// 
			// groupBoxInfoDistributor
			// 
			this.groupBoxInfoDistributor.Controls.Add(this.panelUDP);
			this.groupBoxInfoDistributor.Controls.Add(this.panelTCPIP);
			this.groupBoxInfoDistributor.Controls.Add(this.label15);
			this.groupBoxInfoDistributor.Controls.Add(this.comboBoxDistributorMode);
			this.groupBoxInfoDistributor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxInfoDistributor.Name = "groupBoxInfoDistributor";
			this.groupBoxInfoDistributor.Size = new System.Drawing.Size(495, 470);
			this.groupBoxInfoDistributor.TabIndex = 1;
			this.groupBoxInfoDistributor.TabStop = false;
			this.groupBoxInfoDistributor.Text = "InfoDistributor";
			// 
			// panelUDP
			// 
			this.panelUDP.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panelUDP.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelUDP.Controls.Add(this.label18);
			this.panelUDP.Controls.Add(this.listViewUDPProfile);
			this.panelUDP.Controls.Add(this.checkBoxUDPCompressData);
			this.panelUDP.Location = new System.Drawing.Point(16, 247);
			this.panelUDP.Name = "panelUDP";
			this.panelUDP.Size = new System.Drawing.Size(470, 215);
			this.panelUDP.TabIndex = 21;
			// 
			// label18
			// 
			this.label18.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label18.Location = new System.Drawing.Point(9, 2);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(454, 19);
			this.label18.TabIndex = 20;
			this.label18.Text = "UDP";
			this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// listViewUDPProfile
			// 
			this.listViewUDPProfile.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listViewUDPProfile.Location = new System.Drawing.Point(9, 43);
			this.listViewUDPProfile.Name = "listViewUDPProfile";
			this.listViewUDPProfile.Size = new System.Drawing.Size(451, 158);
			this.listViewUDPProfile.TabIndex = 17;
			// 
			// checkBoxUDPCompressData
			// 
			this.checkBoxUDPCompressData.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxUDPCompressData.Enabled = false;
			this.checkBoxUDPCompressData.Location = new System.Drawing.Point(10, 19);
			this.checkBoxUDPCompressData.Name = "checkBoxUDPCompressData";
			this.checkBoxUDPCompressData.Size = new System.Drawing.Size(115, 17);
			this.checkBoxUDPCompressData.TabIndex = 16;
			this.checkBoxUDPCompressData.Text = "Compress Data :";
			// 
			// panelTCPIP
			// 
			this.panelTCPIP.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelTCPIP.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelTCPIP.Controls.Add(this.label17);
			this.panelTCPIP.Controls.Add(this.label13);
			this.panelTCPIP.Controls.Add(this.textBoxMaximumAllowedSubscribers);
			this.panelTCPIP.Controls.Add(this.checkBoxTCPCompressData);
			this.panelTCPIP.Controls.Add(this.label14);
			this.panelTCPIP.Controls.Add(this.textBoxLocalIPAddress);
			this.panelTCPIP.Controls.Add(this.label16);
			this.panelTCPIP.Controls.Add(this.textBoxLocalPort);
			this.panelTCPIP.Location = new System.Drawing.Point(16, 77);
			this.panelTCPIP.Name = "panelTCPIP";
			this.panelTCPIP.Size = new System.Drawing.Size(470, 163);
			this.panelTCPIP.TabIndex = 20;
			// 
			// label17
			// 
			this.label17.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label17.Location = new System.Drawing.Point(5, 5);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(453, 19);
			this.label17.TabIndex = 19;
			this.label17.Text = "TCP";
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(11, 130);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(184, 19);
			this.label13.TabIndex = 18;
			this.label13.Text = "Maximum Allowed Subscribers:";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxMaximumAllowedSubscribers
			// 
			this.textBoxMaximumAllowedSubscribers.Location = new System.Drawing.Point(204, 128);
			this.textBoxMaximumAllowedSubscribers.Name = "textBoxMaximumAllowedSubscribers";
			this.textBoxMaximumAllowedSubscribers.ReadOnly = true;
			this.textBoxMaximumAllowedSubscribers.Size = new System.Drawing.Size(197, 21);
			this.textBoxMaximumAllowedSubscribers.TabIndex = 17;
			this.textBoxMaximumAllowedSubscribers.Text = "textBoxMaximumAllowedSubscribers";
			// 
			// checkBoxTCPCompressData
			// 
			this.checkBoxTCPCompressData.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxTCPCompressData.Enabled = false;
			this.checkBoxTCPCompressData.Location = new System.Drawing.Point(100, 101);
			this.checkBoxTCPCompressData.Name = "checkBoxTCPCompressData";
			this.checkBoxTCPCompressData.Size = new System.Drawing.Size(116, 17);
			this.checkBoxTCPCompressData.TabIndex = 16;
			this.checkBoxTCPCompressData.Text = "Compress Data :";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(31, 43);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(165, 19);
			this.label14.TabIndex = 13;
			this.label14.Text = "Local IPAddress :";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxLocalIPAddress
			// 
			this.textBoxLocalIPAddress.Location = new System.Drawing.Point(204, 41);
			this.textBoxLocalIPAddress.Name = "textBoxLocalIPAddress";
			this.textBoxLocalIPAddress.ReadOnly = true;
			this.textBoxLocalIPAddress.Size = new System.Drawing.Size(197, 21);
			this.textBoxLocalIPAddress.TabIndex = 12;
			this.textBoxLocalIPAddress.Text = "textBoxLocalIPAddress";
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(30, 72);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(165, 19);
			this.label16.TabIndex = 15;
			this.label16.Text = "LocalPort :";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxLocalPort
			// 
			this.textBoxLocalPort.Location = new System.Drawing.Point(204, 70);
			this.textBoxLocalPort.Name = "textBoxLocalPort";
			this.textBoxLocalPort.ReadOnly = true;
			this.textBoxLocalPort.Size = new System.Drawing.Size(197, 21);
			this.textBoxLocalPort.TabIndex = 14;
			this.textBoxLocalPort.Text = "textBoxLocalPort";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(23, 36);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(119, 20);
			this.label15.TabIndex = 19;
			this.label15.Text = "Distributor Mode :";
			this.label15.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// comboBoxDistributorMode
			// 
			this.comboBoxDistributorMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDistributorMode.Enabled = false;
			this.comboBoxDistributorMode.Location = new System.Drawing.Point(153, 30);
			this.comboBoxDistributorMode.Name = "comboBoxDistributorMode";
			this.comboBoxDistributorMode.Size = new System.Drawing.Size(186, 21);
			this.comboBoxDistributorMode.TabIndex = 18;
			// 
			// groupBoxInfoReceiver
			// 
			this.groupBoxInfoReceiver.Controls.Add(this.panelMIS);
			this.groupBoxInfoReceiver.Controls.Add(this.panelSBS);
			this.groupBoxInfoReceiver.Controls.Add(this.label9);
			this.groupBoxInfoReceiver.Controls.Add(this.comboBoxStartUpMode);
			this.groupBoxInfoReceiver.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxInfoReceiver.Name = "groupBoxInfoReceiver";
			this.groupBoxInfoReceiver.Size = new System.Drawing.Size(495, 470);
			this.groupBoxInfoReceiver.TabIndex = 0;
			this.groupBoxInfoReceiver.TabStop = false;
			this.groupBoxInfoReceiver.Text = "InfoReceiver";
			// 
			// panelMIS
			// 
			this.panelMIS.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelMIS.Controls.Add(this.label10);
			this.panelMIS.Controls.Add(this.textBoxRecoveryMSMQFormat);
			this.panelMIS.Controls.Add(this.label12);
			this.panelMIS.Controls.Add(this.textBoxRecoveryMSMQPath);
			this.panelMIS.Controls.Add(this.label11);
			this.panelMIS.Controls.Add(this.textBoxUserId);
			this.panelMIS.Controls.Add(this.label7);
			this.panelMIS.Controls.Add(this.textBoxDatabase);
			this.panelMIS.Controls.Add(this.label8);
			this.panelMIS.Controls.Add(this.textBoxDBServer);
			this.panelMIS.Controls.Add(this.label5);
			this.panelMIS.Controls.Add(this.textBoxOMSConfigurationPort);
			this.panelMIS.Controls.Add(this.label6);
			this.panelMIS.Controls.Add(this.textBoxOMSConfigurationIPAddress);
			this.panelMIS.Controls.Add(this.label3);
			this.panelMIS.Controls.Add(this.label4);
			this.panelMIS.Controls.Add(this.textBoxMSMQFormat);
			this.panelMIS.Controls.Add(this.textBoxMSMQPath);
			this.panelMIS.Location = new System.Drawing.Point(23, 160);
			this.panelMIS.Name = "panelMIS";
			this.panelMIS.Size = new System.Drawing.Size(463, 290);
			this.panelMIS.TabIndex = 19;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(25, 262);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(169, 19);
			this.label10.TabIndex = 33;
			this.label10.Text = "Recovery MSMQ Format :";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxRecoveryMSMQFormat
			// 
			this.textBoxRecoveryMSMQFormat.Location = new System.Drawing.Point(201, 262);
			this.textBoxRecoveryMSMQFormat.Name = "textBoxRecoveryMSMQFormat";
			this.textBoxRecoveryMSMQFormat.ReadOnly = true;
			this.textBoxRecoveryMSMQFormat.Size = new System.Drawing.Size(197, 21);
			this.textBoxRecoveryMSMQFormat.TabIndex = 32;
			this.textBoxRecoveryMSMQFormat.Text = "textBoxRecoveryMSMQFormat";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(28, 233);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(166, 19);
			this.label12.TabIndex = 31;
			this.label12.Text = "Recovery MSMQ Path :";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxRecoveryMSMQPath
			// 
			this.textBoxRecoveryMSMQPath.Location = new System.Drawing.Point(201, 233);
			this.textBoxRecoveryMSMQPath.Name = "textBoxRecoveryMSMQPath";
			this.textBoxRecoveryMSMQPath.ReadOnly = true;
			this.textBoxRecoveryMSMQPath.Size = new System.Drawing.Size(197, 21);
			this.textBoxRecoveryMSMQPath.TabIndex = 30;
			this.textBoxRecoveryMSMQPath.Text = "textBoxRecoveryMSMQPath";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(25, 205);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(169, 19);
			this.label11.TabIndex = 29;
			this.label11.Text = "User Id  :";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxUserId
			// 
			this.textBoxUserId.Location = new System.Drawing.Point(201, 205);
			this.textBoxUserId.Name = "textBoxUserId";
			this.textBoxUserId.ReadOnly = true;
			this.textBoxUserId.Size = new System.Drawing.Size(197, 21);
			this.textBoxUserId.TabIndex = 28;
			this.textBoxUserId.Text = "textBoxUserId";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(28, 176);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(166, 19);
			this.label7.TabIndex = 27;
			this.label7.Text = "Database :";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxDatabase
			// 
			this.textBoxDatabase.Location = new System.Drawing.Point(201, 176);
			this.textBoxDatabase.Name = "textBoxDatabase";
			this.textBoxDatabase.ReadOnly = true;
			this.textBoxDatabase.Size = new System.Drawing.Size(197, 21);
			this.textBoxDatabase.TabIndex = 26;
			this.textBoxDatabase.Text = "textBoxDatabase";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(25, 145);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(169, 19);
			this.label8.TabIndex = 25;
			this.label8.Text = "DBServer  :";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxDBServer
			// 
			this.textBoxDBServer.Location = new System.Drawing.Point(201, 145);
			this.textBoxDBServer.Name = "textBoxDBServer";
			this.textBoxDBServer.ReadOnly = true;
			this.textBoxDBServer.Size = new System.Drawing.Size(197, 21);
			this.textBoxDBServer.TabIndex = 24;
			this.textBoxDBServer.Text = "textBoxDBServer  ";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(28, 114);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(166, 19);
			this.label5.TabIndex = 23;
			this.label5.Text = "OMS Port :";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxOMSConfigurationPort
			// 
			this.textBoxOMSConfigurationPort.Location = new System.Drawing.Point(201, 114);
			this.textBoxOMSConfigurationPort.Name = "textBoxOMSConfigurationPort";
			this.textBoxOMSConfigurationPort.ReadOnly = true;
			this.textBoxOMSConfigurationPort.Size = new System.Drawing.Size(197, 21);
			this.textBoxOMSConfigurationPort.TabIndex = 22;
			this.textBoxOMSConfigurationPort.Text = "textBoxOMSConfigurationPort";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(25, 82);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(169, 19);
			this.label6.TabIndex = 21;
			this.label6.Text = "OMS IPAddress :";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxOMSConfigurationIPAddress
			// 
			this.textBoxOMSConfigurationIPAddress.Location = new System.Drawing.Point(201, 82);
			this.textBoxOMSConfigurationIPAddress.Name = "textBoxOMSConfigurationIPAddress";
			this.textBoxOMSConfigurationIPAddress.ReadOnly = true;
			this.textBoxOMSConfigurationIPAddress.Size = new System.Drawing.Size(197, 21);
			this.textBoxOMSConfigurationIPAddress.TabIndex = 20;
			this.textBoxOMSConfigurationIPAddress.Text = "textBoxOMSConfigurationIPAddress";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(28, 51);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(166, 19);
			this.label3.TabIndex = 19;
			this.label3.Text = "MSMQ Format :";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(28, 20);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(166, 19);
			this.label4.TabIndex = 17;
			this.label4.Text = "MSMQ Path :";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxMSMQFormat
			// 
			this.textBoxMSMQFormat.Location = new System.Drawing.Point(201, 51);
			this.textBoxMSMQFormat.Name = "textBoxMSMQFormat";
			this.textBoxMSMQFormat.ReadOnly = true;
			this.textBoxMSMQFormat.Size = new System.Drawing.Size(197, 21);
			this.textBoxMSMQFormat.TabIndex = 18;
			this.textBoxMSMQFormat.Text = "textBoxMSMQFormat";
			// 
			// textBoxMSMQPath
			// 
			this.textBoxMSMQPath.Location = new System.Drawing.Point(201, 20);
			this.textBoxMSMQPath.Name = "textBoxMSMQPath";
			this.textBoxMSMQPath.ReadOnly = true;
			this.textBoxMSMQPath.Size = new System.Drawing.Size(197, 21);
			this.textBoxMSMQPath.TabIndex = 16;
			this.textBoxMSMQPath.Text = "textBoxMSMQPath";
			// 
			// panelSBS
			// 
			this.panelSBS.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelSBS.Controls.Add(this.label2);
			this.panelSBS.Controls.Add(this.textBoxTCPConfigurationPort);
			this.panelSBS.Controls.Add(this.label1);
			this.panelSBS.Controls.Add(this.textBoxTCPConfigurationIPAddress);
			this.panelSBS.Location = new System.Drawing.Point(23, 63);
			this.panelSBS.Name = "panelSBS";
			this.panelSBS.Size = new System.Drawing.Size(463, 85);
			this.panelSBS.TabIndex = 18;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(28, 53);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(166, 19);
			this.label2.TabIndex = 7;
			this.label2.Text = "MIS/SBS Port :";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTCPConfigurationPort
			// 
			this.textBoxTCPConfigurationPort.Location = new System.Drawing.Point(201, 51);
			this.textBoxTCPConfigurationPort.Name = "textBoxTCPConfigurationPort";
			this.textBoxTCPConfigurationPort.ReadOnly = true;
			this.textBoxTCPConfigurationPort.Size = new System.Drawing.Size(197, 21);
			this.textBoxTCPConfigurationPort.TabIndex = 6;
			this.textBoxTCPConfigurationPort.Text = "textBoxTCPConfigurationPort";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(28, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(166, 19);
			this.label1.TabIndex = 5;
			this.label1.Text = "MIS/SBS IPAddress :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTCPConfigurationIPAddress
			// 
			this.textBoxTCPConfigurationIPAddress.Location = new System.Drawing.Point(201, 20);
			this.textBoxTCPConfigurationIPAddress.Name = "textBoxTCPConfigurationIPAddress";
			this.textBoxTCPConfigurationIPAddress.ReadOnly = true;
			this.textBoxTCPConfigurationIPAddress.Size = new System.Drawing.Size(197, 21);
			this.textBoxTCPConfigurationIPAddress.TabIndex = 4;
			this.textBoxTCPConfigurationIPAddress.Text = "textBoxTCPConfigurationIPAddress";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(22, 39);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(119, 20);
			this.label9.TabIndex = 17;
			this.label9.Text = "StartUp Mode :";
			this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// comboBoxStartUpMode
			// 
			this.comboBoxStartUpMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStartUpMode.Enabled = false;
			this.comboBoxStartUpMode.Location = new System.Drawing.Point(153, 33);
			this.comboBoxStartUpMode.Name = "comboBoxStartUpMode";
			this.comboBoxStartUpMode.Size = new System.Drawing.Size(185, 21);
			this.comboBoxStartUpMode.TabIndex = 16;
			// 
			// imageListTree
			// 
			this.imageListTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageListTree.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
			this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormConfiguration
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(651, 470);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.treeViewConfiguration);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormConfiguration";
			this.ShowInTaskbar = false;
			this.Text = "Configuration";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormConfiguration_Closing);
			this.Load += new System.EventHandler(this.FormConfiguration_Load);
			this.VisibleChanged += new System.EventHandler(this.FormConfiguration_VisibleChanged);
			this.panel1.ResumeLayout(false);
			this.groupBoxInfoDistributor.ResumeLayout(false);
			this.panelUDP.ResumeLayout(false);
			this.panelTCPIP.ResumeLayout(false);
			this.groupBoxInfoReceiver.ResumeLayout(false);
			this.panelMIS.ResumeLayout(false);
			this.panelSBS.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region InitializeApp implementation
		/// <summary>
		/// Every step clears what it fills before refilling. Because of this, the repeated calls
		/// from the constructor, Load and VisibleChanged never duplicate nodes, combo items,
		/// columns or rows.
		/// </summary>
		private void InitializeApp()
		{
			//Build the tree
			BuildTree();

			// Load the Configurator Settings
			LoadInfoReceiverSettings(this.Config);
			LoadInfoDistributorSettings(this.Config);
		}
		#endregion
		#region BuildTree
		private void BuildTree()
		{
			// BeginUpdate and EndUpdate hold back redraws while the nodes are replaced. Clearing
			// first keeps exactly two root nodes, whose indexes 0 and 1 the AfterSelect handler
			// maps to the two group boxes.
			treeViewConfiguration.BeginUpdate();
			treeViewConfiguration.Nodes.Clear(); 
			treeViewConfiguration.ImageList =this.imageListTree;
			// Image index 0 is the normal icon and 1 the selected icon, both taken from
			// imageListTree.
			treeViewConfiguration.Nodes.Add( new TreeNode("InfoReceiver", 0, 1) );
			treeViewConfiguration.Nodes.Add( new TreeNode("InfoDistributor", 0, 1) );
			treeViewConfiguration.EndUpdate();
			// Moves the distributor box onto the receiver box's position so the two overlap. Only
			// their Visible flags then decide which one the user sees.
			this.groupBoxInfoDistributor.Top = this.groupBoxInfoReceiver.Top;
			this.groupBoxInfoDistributor.Left = this.groupBoxInfoReceiver.Left;
		}

		#endregion
		#region LoadInfoReceiverSettings
		private void LoadInfoReceiverSettings(AppConfig Config)
		{
			#region StartUp display/UI logic
			//StartUp Mode
			this.comboBoxStartUpMode.Items.Clear();
			// The combo gets a single item, the current mode, selected at index 0. The designer
			// disables the combo, so it only displays the mode.
			this.comboBoxStartUpMode.Items.Add(Config.Mode.ToString());
			this.comboBoxStartUpMode.SelectedIndex = 0;
			// The MIS panel is placed on the SBS panel's spot, so whichever panel is visible shows
			// in the same place.
			this.panelMIS.Top = this.panelSBS.Top;
			this.panelMIS.Left = this.panelSBS.Left;

			// A mode other than MIS or SBS leaves both panels' Visible values as they were.
			if (Config.Mode == StartUpMode.MIS)
			{
				this.panelMIS.Visible = true;
				this.panelSBS.Visible = false;
			}
			else if (Config.Mode == StartUpMode.SBS)
			{
				this.panelMIS.Visible = false;
				this.panelSBS.Visible = true;
			}

			//Populate respective configuration details
			this.textBoxTCPConfigurationIPAddress.Text	= Config.ReceiverConfig.TCPConfiguration.IPAddress;
			this.textBoxTCPConfigurationPort.Text		= Config.ReceiverConfig.TCPConfiguration.Port.ToString();
			
			this.textBoxMSMQPath.Text					= Config.ReceiverConfig.MSMQConfiguration.Path;
			this.textBoxMSMQFormat.Text					= Config.ReceiverConfig.MSMQConfiguration.Format.ToString();

			// OMSConfiguration is cast to TCPConfig. If it holds any other type, the cast throws
			// InvalidCastException and the remaining fields are not filled.
			this.textBoxOMSConfigurationIPAddress.Text	= ((TCPConfig)Config.ReceiverConfig.OMSConfiguration).IPAddress;
			this.textBoxOMSConfigurationPort.Text		= ((TCPConfig)Config.ReceiverConfig.OMSConfiguration).Port.ToString();

            this.textBoxDatabase.Text                   = Config.ReceiverConfig.DatabaseConfiguration.Database;
            this.textBoxDBServer.Text                   = Config.ReceiverConfig.DatabaseConfiguration.DBServer;
            this.textBoxUserId.Text                     = Config.ReceiverConfig.DatabaseConfiguration.UserId;

            this.textBoxRecoveryMSMQPath.Text           = Config.RecoveryConfig.Path;
            this.textBoxRecoveryMSMQFormat.Text         = Config.RecoveryConfig.Format.ToString();

			#endregion
		}
		#endregion
		#region LoadInfoDistributorSettings
		private void LoadInfoDistributorSettings(AppConfig Config)
		{
			#region UI for InfoDistributorSettings
			//TCPIP or UDP 
			this.comboBoxDistributorMode.Items.Clear();
			// As with the start-up mode, the combo gets only the current distributor type, as item
			// 0.
			this.comboBoxDistributorMode.Items.Add(Config.DistributionConfig.DistributorType.ToString());
			comboBoxDistributorMode.SelectedIndex = 0;
			
			// SBS_TCPIPDistributor shows only the TCP panel, and MIS__TCPIPUDPDistributor shows
			// both panels stacked at their designer positions, TCP above UDP. Any other type
			// leaves visibility unchanged.
			if ( Config.DistributionConfig.DistributorType == FeedHandlerType.SBS_TCPIPDistributor )
			{
				this.panelTCPIP.Visible = true;
				this.panelUDP.Visible = false;
			}
			else if ( Config.DistributionConfig.DistributorType == FeedHandlerType.SBS_UDPDistributor )
			{
				this.panelTCPIP.Visible = false;
				this.panelUDP.Visible = true;
				// The UDP panel moves up to the TCP panel's top so it does not sit below a hidden
				// gap.
				this.panelUDP.Top = this.panelTCPIP.Top;
			}
			else if ( Config.DistributionConfig.DistributorType == FeedHandlerType.MIS__TCPIPUDPDistributor)
			{
				this.panelTCPIP.Visible = true;
				this.panelUDP.Visible = true;
			}

			// TCP and UDP values are written for every distributor type, visible or not.
			textBoxLocalIPAddress.Text		= Config.DistributionConfig.TCPLocalIp;
			textBoxLocalPort.Text			= Config.DistributionConfig.TCPLocalPort.ToString();
			checkBoxTCPCompressData.Checked = Config.DistributionConfig.TCPCompressData;
			textBoxMaximumAllowedSubscribers.Text = Config.DistributionConfig.TCPMaxAllowedSubscribers.ToString();
			
			checkBoxUDPCompressData.Checked = Config.DistributionConfig.UDPCompressData;
			
			// Details view is needed for the column headers to show. Columns are cleared because
			// this method runs on every InitializeApp call.
			listViewUDPProfile.View = View.Details;
			listViewUDPProfile.Columns.Clear();

			ColumnHeader column;

			column = new ColumnHeader();
			column.Text = "Name";
			listViewUDPProfile.Columns.Add(column);

			column = new ColumnHeader();
			column.Text = "RemoteAddress";
			listViewUDPProfile.Columns.Add(column);

			column = new ColumnHeader();
			column.Text = "RemotePort";
			listViewUDPProfile.Columns.Add(column);

			column = new ColumnHeader();
			column.Text = "MulticastGroup";
			listViewUDPProfile.Columns.Add(column);

			column = new ColumnHeader();
			column.Text = "LocalAddress";
			listViewUDPProfile.Columns.Add(column);

			column = new ColumnHeader();
			column.Text = "SegmentIds";
			listViewUDPProfile.Columns.Add(column);

			listViewUDPProfile.Items.Clear();

			ListViewItem item;

			UDPConnectionProfile profile;

			string strSegId;
			int nCnt1,nCnt2; 

			// Each entry of UDPConnectionProfileList is cast to UDPConnectionProfile and becomes
			// one row. Its subitems follow the column order: Name, RemoteAddress, RemotePort,
			// MulticastGroup, LocalAddress, SegmentIds.
			for(nCnt1=0;nCnt1<Config.DistributionConfig.UDPConnectionProfileList.Count;nCnt1++)
			{
				profile = (UDPConnectionProfile)Config.DistributionConfig.UDPConnectionProfileList[nCnt1];

				item = new ListViewItem();
				item.Text = profile.ProfileName;

				item.SubItems.Add(profile.RemoteAddress);
				item.SubItems.Add(profile.RemotePort.ToString());
				item.SubItems.Add(profile.MulticastGroup);
				item.SubItems.Add(profile.LocalAddress);
		
				// Segment ids are joined, each in braces with no separator. For example, ids 3 and
				// 17 give "{3}{17}", and a profile with no ids gives an empty cell.
				strSegId ="";
				for (nCnt2 = 0; nCnt2 < profile.SegmentId.Count;nCnt2++)
				{
					strSegId = strSegId + "{" + profile.SegmentId[nCnt2].ToString() + "}";
				}
				item.SubItems.Add(strSegId);
				
				listViewUDPProfile.Items.Add(item);
			}
			#endregion
		}

		#endregion
		#region FormConfiguration_Load
		private void FormConfiguration_Load(object sender, System.EventArgs e)
		{
			// Refreshes the view from Config when the form first loads.
			InitializeApp();			
		}
		#endregion
		#region TreeView control AfterSelect handler
		private void treeViewConfiguration_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Index 0 is InfoReceiver and index 1 is InfoDistributor, matching the order of the
			// Add calls in BuildTree. Any other index changes nothing.
			switch (e.Node.Index )
			{
				case 0:
					this.groupBoxInfoReceiver.Visible = true;
					this.groupBoxInfoDistributor.Visible = false; 
					break;
				case 1:
					this.groupBoxInfoReceiver.Visible = false;
					this.groupBoxInfoDistributor.Visible = true;
					break;
				default:
					break;
			}
		}
		#endregion
		#region FormConfiguration_Closing
		private void FormConfiguration_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the close and hiding the form keeps the instance and its Config for the
			// next Show. Hiding raises VisibleChanged, which reloads the controls.
			e.Cancel = true;
			this.Hide();
		}
		#endregion
		#region FormConfiguration_VisibleChanged
		private void FormConfiguration_VisibleChanged(object sender, System.EventArgs e)
		{
			// Fires on both show and hide, so every Show reflects the current Config. On the first
			// showing, this call and the Load and constructor calls each run a full reload, and
			// the clear-before-fill steps make each reload produce the same content.
			InitializeApp();
		}
		#endregion
	}
}
