/*
 * Opens each setup dialog on the document of one program start and drives its controls as a user
 * would: values are set, OK or Cancel is pressed by name, and then the dialog's result fields, the
 * document or the config are checked. Because every test shares that document, each one writes the
 * values it depends on, and the device setup test puts the comm type back afterwards. Dialogs are
 * shown modeless and closed at the end of each test.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;
using XConsole;

namespace XConsole.Tests
{
    /// <summary>
    /// The six setup dialogs that WndUsr opens, built and read as WndUsr does, but shown
    /// modeless (Show) so that no test waits on a modal loop.
    /// </summary>
    [Collection("Forms")]
    public class DialogTests
    {
        /// <summary>
        /// One Sys serves every dialog that takes one.
        /// </summary>
        static Sys sys = new Sys();
        /// <summary>
        /// Built by the first NewDoc call and kept for the rest of the class.
        /// </summary>
        static WndFrame frameShared;

        /// <summary>
        /// The document of the program as it starts, built once as it takes seconds; each test
        /// sets the values it relies on.
        /// </summary>
        static Doc NewDoc()
        {
            if (frameShared == null) frameShared = Start.Frame();
            return frameShared.doc;
        }

        static T Find<T>(Form dlg, string strName) where T : Control
        {
            // Searches nested containers too and takes the first match; a missing name fails the
            // test with an index error.
            return (T)dlg.Controls.Find(strName, true)[0];
        }

        static void Press(Form dlg, string strButton)
        {
            // PerformClick runs the button's handler, and DoEvents lets the dialog process what
            // follows before the test reads it.
            Find<Button>(dlg, strButton).PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void ChangeChannelListsTheSideAndGivesTheChosenOne()
        {
            Doc doc = NewDoc();
            doc.nDevChOutCount[0] = 4;
            // Device 0, side 1 (outputs), channel 2: the list is built from nDevChOutCount and
            // opens on Out 3, one-based.
            DlgSetupCh dlg = new DlgSetupCh(doc, 0, 1, 2);
            dlg.Show();
            ComboBox combo = Find<ComboBox>(dlg, "comboBoxCh");
            Assert.Equal(4, combo.Items.Count);
            Assert.Equal("Out 3", combo.Text);
            combo.SelectedIndex = 3;
            Press(dlg, "buttonOK");
            // nCh is the zero-based index that was picked.
            Assert.Equal(3, dlg.nCh);
            dlg.Close();
        }

        [Fact]
        public void ChangeChannelCancelKeepsTheChannel()
        {
            Doc doc = NewDoc();
            doc.nDevChInCount[0] = 2;
            DlgSetupCh dlg = new DlgSetupCh(doc, 0, 0, 1);
            dlg.Show();
            Find<ComboBox>(dlg, "comboBoxCh").SelectedIndex = 0;
            Press(dlg, "buttonCancel");
            // Cancel keeps the channel passed in, 1, although the list was moved to 0.
            Assert.Equal(1, dlg.nCh);
            dlg.Close();
        }

        [Fact]
        public void GraphOptionsKeepTheDbRangeInTheConfig()
        {
            Doc doc = NewDoc();
            // The range is seeded in the config, read by the dialog, and written back to the
            // config only on OK.
            doc.config.SetParamInt(Config.strGraphPlotMax, 12);
            doc.config.SetParamInt(Config.strGraphPlotMin, -6);
            DlgSetupSysWnd dlg = new DlgSetupSysWnd(null, doc, sys, 0);
            dlg.Show();
            NumericUpDown max = Find<NumericUpDown>(dlg, "numericUpDownMax");
            NumericUpDown min = Find<NumericUpDown>(dlg, "numericUpDownMin");
            Assert.Equal(12, (int)max.Value);
            Assert.Equal(-6, (int)min.Value);
            max.Value = 24;
            min.Value = -30;
            Press(dlg, "buttonOK");
            Assert.Equal(24, doc.config.GetParamInt(Config.strGraphPlotMax));
            Assert.Equal(-30, doc.config.GetParamInt(Config.strGraphPlotMin));
            dlg.Close();
        }

        [Fact]
        public void GraphOptionsCancelLeavesTheConfig()
        {
            Doc doc = NewDoc();
            doc.config.SetParamInt(Config.strGraphPlotMax, 18);
            DlgSetupSysWnd dlg = new DlgSetupSysWnd(null, doc, sys, 0);
            dlg.Show();
            Find<NumericUpDown>(dlg, "numericUpDownMax").Value = 40;
            Press(dlg, "buttonCancel");
            // Cancel leaves the seeded 18 although the box was set to 40.
            Assert.Equal(18, doc.config.GetParamInt(Config.strGraphPlotMax));
            dlg.Close();
        }

        [Fact]
        public void PresetStoreGivesOptionNumberAndName()
        {
            Doc doc = NewDoc();
            doc.strDevProgName[0, 4] = "Hall";
            doc.nProgNum[0] = 2;
            // The true argument keeps the device options enabled, which the next test shows
            // disabled with false.
            DlgSetupProg dlg = new DlgSetupProg(doc, sys, 0, true);
            dlg.Show();
            // 30 preset slots are listed, and the selection starts from nProgNum.
            Assert.Equal(30, dlg.comboBoxNum.Items.Count);
            Assert.Equal(2, dlg.comboBoxNum.SelectedIndex);
            Find<RadioButton>(dlg, "radioButtonStore").Checked = true;
            dlg.comboBoxNum.SelectedIndex = 4;
            // Each item reads as its one-based number and name, and choosing one copies the name
            // into textBoxName.
            Assert.Equal("5 Hall", dlg.comboBoxNum.Text);
            Assert.Equal("Hall", dlg.textBoxName.Text);
            dlg.textBoxName.Text = "Hall B";
            Press(dlg, "buttonOK");
            // Store reports option 5; Save reports 2 in the next test.
            Assert.Equal(5, dlg.nOption);
            // Checking Store unchecks Open, as radio buttons in one group do.
            Assert.False(Find<RadioButton>(dlg, "radioButtonOpen").Checked);
            dlg.Close();
        }

        [Fact]
        public void PresetsWithoutDeviceOfferOnlyTheFileOptions()
        {
            DlgSetupProg dlg = new DlgSetupProg(NewDoc(), sys, 0, false);
            dlg.Show();
            foreach (string str in new string[] { "radioButtonDownload", "radioButtonUpload", "radioButtonRecall", "radioButtonStore" })
                Assert.False(Find<RadioButton>(dlg, str).Enabled);
            Find<RadioButton>(dlg, "radioButtonSave").Checked = true;
            Press(dlg, "buttonOK");
            Assert.Equal(2, dlg.nOption);
            dlg.Close();
        }

        [Fact]
        public void FirTapsAreWrittenToBothOutputsOfEachPair()
        {
            Doc doc = NewDoc();
            // Four outputs make two pairs, so the third tap box stays hidden.
            doc.nDevChOutCount[0] = 4;
            DlgSetupFIR dlg = new DlgSetupFIR(doc, sys, 0);
            dlg.Show();
            Assert.False(Find<TextBox>(dlg, "textBoxTaps3").Visible);
            Find<TextBox>(dlg, "textBoxTaps1").Text = "800";
            Find<TextBox>(dlg, "textBoxTaps2").Text = "1024";
            Press(dlg, "buttonOK");
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            // Box 1 fills outputs 1 and 2, and box 2 fills outputs 3 and 4.
            Assert.Equal(new int[] { 800, 800, 1024, 1024 }, new int[] { doc.DatGet("Int_XTP0", 0, 1, 0, 0),
                doc.DatGet("Int_XTP0", 0, 1, 1, 0), doc.DatGet("Int_XTP0", 0, 1, 2, 0), doc.DatGet("Int_XTP0", 0, 1, 3, 0) });
            dlg.Close();
        }

        [Fact]
        public void FirTapsOverTheMaximumLeaveTheDataAndTheDialogOpen()
        {
            Doc doc = NewDoc();
            doc.nDevChOutCount[0] = 4;
            // Stored values that the rejected entry must leave in place.
            doc.DatSet("Int_XTP0", 0, 1, 0, 0, 100, false, false);
            doc.DatSet("Int_XTP0", 0, 1, 2, 0, 256, false, false);
            DlgSetupFIR dlg = new DlgSetupFIR(doc, sys, 0);
            dlg.Show();
            Find<TextBox>(dlg, "textBoxTaps1").Text = "800";
            Find<TextBox>(dlg, "textBoxTaps2").Text = "1601";
            Press(dlg, "buttonOK");
            // 1601 is refused: the dialog stays open, the box reverts to the stored 256, and even
            // the valid 800 for the first pair is not written.
            Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
            Assert.Equal("256", Find<TextBox>(dlg, "textBoxTaps2").Text);
            Assert.Equal(100, doc.DatGet("Int_XTP0", 0, 1, 0, 0));
            Assert.Equal(256, doc.DatGet("Int_XTP0", 0, 1, 2, 0));
            dlg.Close();
        }

        [Fact]
        public void MicSetupShowsTheInputsOfTheDevice()
        {
            Doc doc = NewDoc();
            // Input 1 is set up as a line input, and input 2 as a microphone with phantom power
            // and gain index 3.
            doc.nDevChInCount[0] = 2;
            doc.bDevMicEnable[0, 0] = false;
            doc.bDevMicEnable[0, 1] = true;
            doc.bDevMicPhantom[0, 1] = true;
            doc.DatSet("Int_MIC0", 0, 0, 1, 0, 3, false, false);
            DlgSetupMic dlg = new DlgSetupMic(doc, 0);
            dlg.Show();
            // The type index follows bDevMicEnable: 0 when off, 1 when on.
            Assert.Equal(0, dlg.comboBoxType1.SelectedIndex);
            Assert.Equal(1, dlg.comboBoxType2.SelectedIndex);
            Assert.False(dlg.checkBoxPhantom1.Checked);
            Assert.True(dlg.checkBoxPhantom2.Checked);
            // The gain list has 7 steps, and index 3 shows as 30dB.
            Assert.Equal(7, dlg.comboBoxGain2.Items.Count);
            Assert.Equal(3, dlg.comboBoxGain2.SelectedIndex);
            Assert.Equal("30dB", dlg.comboBoxGain2.Text);
            // Only the rows for the device's two inputs are visible; the rows above, up to 8, are
            // hidden.
            Assert.True(dlg.comboBoxGain2.Visible);
            Assert.False(dlg.comboBoxType3.Visible);
            Assert.False(dlg.comboBoxGain8.Visible);
            dlg.Close();
        }

        [Fact]
        public void WindowSetupIsFilledFromTheWindow()
        {
            Doc doc = NewDoc();
            int n = doc.nWndCount;
            // WndNew appends a window, so the old count is its index.
            doc.WndNew();
            doc.wnd[n].SetParamStr("Str_Name", "Channel");
            doc.wnd[n].SetParamStr("Str_ID", "WndCh");
            doc.wnd[n].SetParamRaw("Rect_Window", "40,50,320,240");
            // The WndUsr exists only to be handed to the dialog, which reads its fields from it.
            WndUsr wnd = new WndUsr(frameShared, doc, sys, n);
            DlgSetupUsrWnd dlg = new DlgSetupUsrWnd(wnd, doc, sys);
            dlg.Show();
            Assert.Equal("Channel", dlg.textBoxName.Text);
            Assert.Equal("WndCh", dlg.textBoxID.Text);
            Assert.Equal("40,50,320,240", dlg.textBoxWnd.Text);
            dlg.Close();
        }

        [Fact]
        public void DeviceSetupShowsTheHardwareAddressAndNumbersOverTheirRangeGiveTheirMessagesAndNoOK()
        {
            Doc doc = NewDoc();
            // Set to 0 for this test and put back to 1 at the end, because later tests share the
            // document.
            doc.config.SetParamInt(Config.strCommType, 0);
            doc.nDevNetworkID = 256;
            using (Answers answers = new Answers())
            {
                DlgSetupDevice dlg = new DlgSetupDevice(doc, sys, 0);
                dlg.Show();
                Assert.Equal("AC DE 48 01 00 00", Find<TextBox>(dlg, "textBoxMac").Text);
                // 300 cannot be an address byte and 70000 is over the network ID's range; each
                // gives its own message, in that order, and the dialog does not close with OK.
                dlg.textBoxIP1.Text = "300";
                dlg.textBoxNetworkID.Text = "70000";
                Press(dlg, "buttonOK");
                Assert.Equal(new System.Collections.Generic.List<string> { Start.Msg(343), Start.Msg(344) }, answers.strMsg);
                Assert.NotEqual(DialogResult.OK, dlg.DialogResult);
                dlg.Close();
            }
            doc.config.SetParamInt(Config.strCommType, 1);
        }
    }
}
