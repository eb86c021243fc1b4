/*
 * Exercises the WinForms dialogs directly. Each form is built and shown, its controls are found by
 * name, filled in and clicked with PerformClick. Any message boxes an action raises are closed by
 * TestSupport.CloseMessageBoxes, which returns one entry per box, so a refusal can be counted.
 * Tests whose forms write static settings (the MIS password, the step broadcast counts) restore
 * the old value in finally.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using RENBEMEX.Common;
using RENBEMEX.MIS.Distributor;
using RENBEMEX.MIS.Distributor.FeedHandler;
using RENBEMEX.ODIN.MISServer.Left.MISPackets;
using Xunit;

namespace RENBEMEX.MIS.UI.Tests
{
    public class FormTests
    {
        private static T Find<T>(Form form, string name) where T : Control
        {
            // Passing true makes Find search nested containers too. Indexing [0] throws if no
            // control has the name, and the cast throws if the control is of another type.
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void PasswordIsStoredOnlyWhenBothBoxesAgree()
        {
            string password = Constants.ConstantsObj.MIS_PASSWORD;
            try
            {
                using (FormPasswordProtection form = new FormPasswordProtection())
                {
                    form.Show();
                    Find<TextBox>(form, "textBoxPassword").Text = "secret";
                    Find<TextBox>(form, "textBoxConfirm").Text = "secreT";
                    // The boxes differ only in case, and that is enough to refuse: one message
                    // box, DialogResult left at None so the dialog stays open, and the stored
                    // password unchanged.
                    ArrayList refused = TestSupport.CloseMessageBoxes(() => Find<Button>(form, "btnOK").PerformClick());
                    Assert.Single(refused);
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.Equal(password, Constants.ConstantsObj.MIS_PASSWORD);

                    Find<TextBox>(form, "textBoxConfirm").Text = "secret";
                    // Once the boxes match, the click sets DialogResult to OK and stores the
                    // password in Constants.
                    Find<Button>(form, "btnOK").PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal("secret", Constants.ConstantsObj.MIS_PASSWORD);
                }
            }
            finally
            {
                Constants.ConstantsObj.MIS_PASSWORD = password;
            }
        }

        [Fact]
        public void ThresholdIsAppliedAndANonPositiveValueRefused()
        {
            UDPFeedHandler broadcaster = new UDPFeedHandler(TestSupport.Distribution(FeedHandlerType.SBS_UDPDistributor, 0, 1), null);
            using (FormThresholdConfig form = new FormThresholdConfig(broadcaster))
            {
                form.Show();
                TextBox box = Find<TextBox>(form, "textBoxThreshold");
                // The box opens showing the broadcaster's current threshold.
                Assert.Equal(broadcaster.QueueThreshold.ToString(), box.Text);
                box.Text = "250";
                Find<Button>(form, "btnApply").PerformClick();
                Assert.Equal(250, broadcaster.QueueThreshold);

                box.Text = "-3";
                // A negative value raises one box, keeps 250 and puts "250" back into the text
                // box.
                Assert.Single(TestSupport.CloseMessageBoxes(() => Find<Button>(form, "btnApply").PerformClick()));
                Assert.Equal(250, broadcaster.QueueThreshold);
                Assert.Equal("250", box.Text);
            }
        }

        [Fact]
        public void ConfigurationShowsTheConfigAssignedToIt()
        {
            AppConfig config = new AppConfig();
            config.DistributionConfig.TCPMaxAllowedSubscribers = 25;
            // The form is built with one config and given another through Config before Show.
            // Because the field shows 25, the displayed values come from the config assigned last.
            using (FormConfiguration form = new FormConfiguration(new AppConfig()))
            {
                form.Config = config;
                form.Show();
                Assert.Equal("25", Find<TextBox>(form, "textBoxMaximumAllowedSubscribers").Text);
            }
        }

        [Fact]
        public void SubscriptionAndQueueCountDialogsShowTheirValues()
        {
            // With 0 as the first argument the title starts with "UDP Broadcaster". Each
            // "segment:token" key becomes a row, with the segment as the item text and the token
            // as the first subitem.
            using (FormSubscription form = new FormSubscription(0, new ArrayList { "1:101", "2:201" }))
            {
                Assert.StartsWith("UDP Broadcaster", form.Text);
                ListView list = Find<ListView>(form, "listViewSubscription");
                Assert.Equal(2, list.Items.Count);
                Assert.Equal("2", list.Items[1].Text);
                Assert.Equal("201", list.Items[1].SubItems[1].Text);
            }
            using (FormQueueCount form = new FormQueueCount(3, 9))
            {
                Assert.Equal("3", Find<Label>(form, "labelMinValue").Text);
                Assert.Equal("9", Find<Label>(form, "labelMaxValue").Text);
            }
        }

        [Fact]
        public void ConnectionsListsLoggedInSubscribersAndFiltersByDealer()
        {
            int port = TestSupport.FreePort();
            InfoDistributor distributor = new InfoDistributor(TestSupport.Distribution(FeedHandlerType.SBS_TCPIPDistributor, port, 0), new RENBEMEX.ODIN.MISServer.Left.Storage.InternalStore());
            distributor.Start();
            try
            {
                using (TcpClient first = TestSupport.Connect(port))
                using (TcpClient second = TestSupport.Connect(port))
                {
                    // A payload holding only the dealer id, with no NUL or password, is still
                    // accepted, as the Version replies show.
                    TestSupport.Send(first, MISPacket.Login, 0, 0, "AB1");
                    TestSupport.Send(second, MISPacket.Login, 0, 0, "XY2");
                    Assert.Equal(MISPacket.Version, TestSupport.Receive(first).TransCode);
                    Assert.Equal(MISPacket.Version, TestSupport.Receive(second).TransCode);
                    using (FormConnections form = new FormConnections(distributor.InteractiveFeedHandler, null))
                    {
                        form.Show();
                        ListView list = Find<ListView>(form, "listViewSubscriber");
                        Assert.Equal(2, list.Items.Count);
                        Assert.Contains("[Subscribers : 2]", form.Text);
                        // The "AB" search keeps AB1 and drops XY2. The title then counts only the
                        // rows shown: one subscriber, one TCP, none UDPAlive.
                        Find<TextBox>(form, "txtDealer").Text = "AB";
                        Find<Button>(form, "btnSearch").PerformClick();
                        Assert.Equal("AB1", Assert.Single(list.Items.Cast<ListViewItem>()).SubItems[1].Text);
                        Assert.Equal("Connections [Subscribers : 1] [UDPAlive Subscriber : 0] [TCP Subscribers : 1]", form.Text);
                    }
                }
            }
            finally
            {
                distributor.Stop();
            }
        }

        [Fact]
        public void StepCountEditChangesTheSettingAndANonNumberIsRefused()
        {
            short step = InfoDistributor.StepBroadcastIndexSettings[1];
            InfoDistributor.StepBroadcastIndexSettings[1] = 2;
            try
            {
                using (Form parent = new Form())
                {
                    // The step form opens as an MDI child of a parent titled MIS; the refused
                    // edit's single message-box entry equals that title.
                    parent.IsMdiContainer = true;
                    parent.Text = "MIS";
                    parent.Show();
                    FormStepBroadcastSettings form = new FormStepBroadcastSettings();
                    form.MdiParent = parent;
                    form.Show();
                    DataGridView grid = Find<DataGridView>(form, "dgvwStepBroadcast");
                    DataGridViewRow nse = null;
                    // The NSE EQUITY row is found by its first cell. If no row matches, nse stays
                    // null and the next line throws.
                    foreach (DataGridViewRow row in grid.Rows)
                        if ((string)row.Cells[0].Value == "NSE EQUITY")
                            nse = row;

                    // A valid cell edit writes straight to StepBroadcastIndexSettings[1], without
                    // pressing Apply.
                    nse.Cells[1].Value = "5";
                    Assert.Equal(5, InfoDistributor.StepBroadcastIndexSettings[1]);

                    // A non-number is refused with one message box, and both the setting and the
                    // cell keep 5.
                    ArrayList refused = TestSupport.CloseMessageBoxes(() => nse.Cells[1].Value = "abc");
                    Assert.Equal(new ArrayList { "MIS" }, refused);
                    Assert.Equal(5, InfoDistributor.StepBroadcastIndexSettings[1]);
                    Assert.Equal("5", nse.Cells[1].Value);

                    // 40000 is above short.MaxValue (32767), the type of the settings, and is
                    // refused too; pressing Apply afterwards leaves 5 in place.
                    Assert.Single(TestSupport.CloseMessageBoxes(() => nse.Cells[1].Value = "40000"));
                    Assert.Equal("5", nse.Cells[1].Value);
                    Find<Button>(form, "btnApply").PerformClick();
                    Assert.Equal(5, InfoDistributor.StepBroadcastIndexSettings[1]);
                }
            }
            finally
            {
                InfoDistributor.StepBroadcastIndexSettings[1] = step;
            }
        }
    }
}
