/*
 * UI tests that create the product's real Wizard on the UI thread and click through its pages.
 * Private panels and controls are reached by reflection through Field, and private methods such as
 * ProcessCmdKey and HandleError are invoked the same way. Answer runs an action, replies to every
 * dialog it opens with a fixed result and returns what each dialog showed, so tests check both
 * which page is visible and which messages appeared. xUnit builds a new class instance per test,
 * so each test gets a fresh Wizard, disposed on the UI thread in Dispose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Installer.Executable;
using Installer.Executable.Controls;
using Installer.Executable.Properties;
using Xunit;
using static Installer.Tests.TestSupport;

namespace Installer.Tests
{
    /// <summary>
    /// Drives the product's own Wizard (jobs 1, 2, 5, 6 and 7); needs a display, e.g. xvfb-run.
    /// </summary>
    public class WizardTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Created through OnUiThread because a WinForms control belongs to the thread that creates
        /// it.
        /// </summary>
        private readonly Wizard _wizard = OnUiThread(() => new Wizard());

        /// <summary>
        /// Looked up anew on each access from the Wizard's private fields.
        /// </summary>
        private WelcomePanel Welcome => Field<WelcomePanel>(_wizard, "_welcomePanel");
        private SettingPathPanel PathPanel => Field<SettingPathPanel>(_wizard, "_settingPathPanel");
        private ConfirmationPanel Confirmation => Field<ConfirmationPanel>(_wizard, "_confirmationPanel");
        private FinishPanel Finish => Field<FinishPanel>(_wizard, "_finishPanel");
        private TextBox PathBox => Field<TextBox>(PathPanel, "_txtInstallPath");

        public void Dispose() => OnUiThread(() => _wizard.Dispose());

        [Fact]
        public void Start_ShowsProductTitleIconPictureAndWelcomeData()
        {
            OnUiThread(() =>
            {
                // The designer's icon is the same picture, so replace it to see the one OnLoad sets.
                _wizard.Icon = SystemIcons.Application;
                // Showing the form runs OnLoad, which sets the title, icon and picture checked
                // below.
                _wizard.Show();

                Assert.Equal("Instalace produktu CYGNUS", _wizard.Text);
                // Icon has no value equality, so icons are compared by their saved bytes.
                Assert.Equal(IconBytes(Resources.Cygnus_instal_icon), IconBytes(_wizard.Icon));
                var picture = Field<PictureBox>(_wizard, "_picProduct").Image;
                // The picture box must show the model's own image instance, at the size of the
                // WizardImage resource.
                Assert.Same(Field<WizardModel>(_wizard, "Model").ProductImage, picture);
                Assert.Equal(Resources.WizardImage.Size, picture.Size);
                Assert.Equal(("CYGNUS", "Vzorová organizace s.r.o.", "12345678", "ID:"),
                    (Welcome.Product, Welcome.Company, Welcome.Instance, Welcome.InstanceLabelText));
            });
        }

        [Fact]
        public void PathPage_StartsFromDefaultPath_OpensFolderDialog_AndRequiresAPath()
        {
            OnUiThread(() =>
            {
                _wizard.Show();
                Welcome._btnNext.PerformClick();

                Assert.True(PathPanel.Visible);
                // Settings give the relative "CYGNUS2", placed under Program Files ("" on Mono).
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "CYGNUS2"), PathBox.Text);
                // Cancelling the folder dialog leaves the path as it is; exactly one dialog must
                // have opened.
                var dialogs = Answer(DialogResult.Cancel, () => Field<Button>(PathPanel, "_btnOpenTargetLocationDialog").PerformClick());
                Assert.Single(dialogs);

                PathBox.Text = "";
                // An empty path shows a single validation box with caption "Instalace", and the
                // page stays open.
                var boxes = Answer(DialogResult.OK, () => PathPanel._btnNext.PerformClick());

                Assert.Equal(("Cesta musí být zadána!", "Instalace"), Assert.Single(boxes));
                Assert.True(PathPanel.Visible);
            });
        }

        [Fact]
        public void NextAndBack_MoveBetweenPages_WithoutQuestionForANewFolder()
        {
            OnUiThread(() =>
            {
                _wizard.Show();
                // The random folder does not exist, so no "already exists" question should appear;
                // had one appeared, answering No would have kept the wizard on the path page.
                var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "App");

                Welcome._btnNext.PerformClick();
                PathBox.Text = path;
                Assert.Empty(Answer(DialogResult.No, () => PathPanel._btnNext.PerformClick()));
                Assert.Equal((false, true), (PathPanel.Visible, Confirmation.Visible));
                Assert.Equal(path, Field<Label>(Confirmation, "_lblInstallPathValue").Text);

                Confirmation._btnBack.PerformClick();
                Assert.Equal((true, false), (PathPanel.Visible, Confirmation.Visible));
                PathPanel._btnBack.PerformClick();
                Assert.Equal((true, false), (Welcome.Visible, PathPanel.Visible));
            });
        }

        [Theory]
        [InlineData(DialogResult.No, false)]
        [InlineData(DialogResult.Yes, true)]
        public void PathPage_AsksBeforeUsingAnExistingFolder(DialogResult answer, bool movesOn)
        {
            OnUiThread(() =>
            {
                _wizard.Show();
                Welcome._btnNext.PerformClick();
                // The temp folder always exists, so the question appears; Yes moves on to
                // confirmation and No stays.
                PathBox.Text = Path.GetTempPath();

                var boxes = Answer(answer, () => PathPanel._btnNext.PerformClick());

                Assert.Contains("již existuje", Assert.Single(boxes).Text);
                Assert.Equal(movesOn, Confirmation.Visible);
            });
        }

        [Theory]
        [InlineData("cancel", DialogResult.No)]
        [InlineData("escape", DialogResult.No)]
        [InlineData("close", DialogResult.No)]
        [InlineData("close", DialogResult.Yes)]
        public void LeavingBeforeTheFinish_AsksAndStaysOnNo(string how, DialogResult answer)
        {
            OnUiThread(() =>
            {
                _wizard.Show();
                Welcome._btnNext.PerformClick();

                var boxes = Answer(answer, () =>
                {
                    // Escape goes through ProcessCmdKey by reflection with an empty Message, the
                    // same path a real key press would take.
                    if (how == "cancel") PathPanel._btnCancel.PerformClick();
                    else if (how == "escape") typeof(Wizard).GetMethod("ProcessCmdKey", Private)
                        .Invoke(_wizard, new object[] { new Message(), Keys.Escape });
                    else _wizard.Close();
                });

                Assert.Equal("Ukončit průvodce instalací", Assert.Single(boxes).Caption);
                // No keeps the wizard open on the path page; Yes closes it, so Visible is false.
                Assert.Equal(answer == DialogResult.No, _wizard.Visible && PathPanel.Visible);
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FinishPage_StartsTheInstalledApplicationWhenTicked(bool ticked)
        {
            OnUiThread(() =>
            {
                var marker = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                // The executable path is replaced by what Script returns for a command that
                // creates the marker file, so a launch can be detected.
                typeof(Wizard).GetField("_installedApplicationExecutablePath", Private)
                    .SetValue(_wizard, Script("touch " + marker));
                _wizard.Show();
                // Raising the progress panel's move-next event skips the installation itself and
                // shows the finish page.
                Field<ProgressPanel>(_wizard, "_progressPanel").RaiseMoveNextEvent(this, EventArgs.Empty);
                Finish.ShouldExecuteApp = ticked;

                // Finishing asks nothing, so the No answer is never used and no box is expected.
                var boxes = Answer(DialogResult.No, () => Finish._btnNext.PerformClick());

                Assert.Empty(boxes);
                Assert.False(_wizard.Visible);
                // The launched program runs on its own, so the marker is polled up to 50 × 100 ms
                // = 5 s; when unticked, the loop waits the full 5 s before asserting absence.
                for (var i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
                Assert.Equal(ticked, File.Exists(marker));
            });
        }

        [Theory]
        [InlineData("MessageException", "Instalace", false)]
        [InlineData("ErrorException", "Chyba instalace", true)]
        [InlineData("other", "Chyba instalace", true)]
        public void HandleError_ShowsEachKindsMessage_AndLogsErrors(string kind, string caption, bool logged)
        {
            OnUiThread(() =>
            {
                _wizard.Show();
                // A fresh GUID makes both the box text and the log search match only this test's
                // error.
                var text = Guid.NewGuid().ToString();
                Exception exception = kind == "MessageException" ? new MessageException(text)
                    : kind == "ErrorException" ? new ErrorException(text, new IOException()) : (Exception)new InvalidOperationException(text);

                var boxes = Answer(DialogResult.OK, () => typeof(Wizard).GetMethod("HandleError", Private)
                    .Invoke(_wizard, new object[] { exception, false }));

                // MessageException shows its own text under "Instalace" and is not logged;
                // ErrorException shows its text under "Chyba instalace" and is logged; any other
                // exception shows the generic Messages.NeocekavanaChyba text instead of its own,
                // yet its text still appears in the log.
                Assert.Equal((kind == "other" ? Messages.NeocekavanaChyba : text, caption), Assert.Single(boxes));
                var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Pririnia", "Installer.txt");
                // FileShare.ReadWrite lets the file be read while another handle may still have it
                // open for writing.
                using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    Assert.Equal(logged, reader.ReadToEnd().Contains(text));
            });
        }

        private static byte[] IconBytes(Icon icon)
        {
            using (var stream = new MemoryStream())
            {
                icon.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
