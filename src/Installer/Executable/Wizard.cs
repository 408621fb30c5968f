/*
 * Runs a multi-step installer form: it builds a WizardModel from the install settings, then shows
 * one step panel at a time, swapping panel visibility when a panel raises its next, previous or
 * cancel event. The confirmation step polls the instance check and, once it passes, starts the
 * install on a BackgroundWorker. When the worker finishes, it stores the installed executable path
 * and advances to the finish step. Closing the form either launches that executable from a
 * successful finish step or asks the user to confirm, and that prompt can cancel the close.
 * HandleError logs each failure and shows a message box, and install failures also end the
 * process.
 */
using Installer.Executable.Controls;
using Installer.Executable.Properties;
using Installer.Settings;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Installer.Executable
{
	public partial class Wizard : Form
	{
		private readonly ILog _log = LogManager.GetLogger(typeof(Wizard));

		/// <summary>
		/// Created by a field initializer, so it already exists when the constructor calls
		/// InitModel.
		/// </summary>
		private readonly IInstallSettings _settings = new InstallSettings();
		/// <summary>
		/// Stays null until the install worker completes without error; the finish panel's run
		/// option and the launch on close both depend on it being non-empty.
		/// </summary>
		private string _installedApplicationExecutablePath;
		private WizardModel Model;

		/// <summary>
		/// The model is built before InitializeComponent, so its image and path exist when they are
		/// handed to the designer-created panels afterwards.
		/// </summary>
		public Wizard()
		{
			InitModel();
			InitializeComponent();
			InitializeControlEventHandlers();
			// Replaces the image loaded from the form resources with the one from the settings.
			_picProduct.Image = Model.ProductImage;

			_settingPathPanel.Model = Model;
			_confirmationPanel.Model = Model;
		}

		protected void InitModel()
		{
			Model = new WizardModel
			{
				ProductImage = _settings.WizardImage,
				CanEditInstallationPath = _settings.UserCanChangeInstallPath
			};

			// A relative default is placed under Program Files: "Vendor\App" becomes
			// "<ProgramFiles>\Vendor\App" and is also kept as the product default. A rooted
			// "D:\App" is used as-is, with an empty product default.
			var defaultPath = NormalizePath(_settings.DefaultInstallPath);

			if (Path.IsPathRooted(defaultPath))
			{
				Model.InstallationPath = defaultPath;
				Model.DefaultProductInstallationPath = string.Empty;
			}
			else
			{
				var programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				Model.InstallationPath = Path.Combine(programFilesPath, defaultPath);
				Model.DefaultProductInstallationPath = defaultPath;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Close raises FormClosing, so Escape on any step except the finish step still asks
			// for confirmation.
			if (keyData == Keys.Escape)
				Close();

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Each handler hides the current panel, shows the adjacent one and focuses its next
		/// button. The progress panel has only a next handler, and InstallWorkerFinished raises it.
		/// </summary>
		private void InitializeControlEventHandlers()
		{
			_welcomePanel.MoveNextEvent += (sender, args) =>
			{
				_welcomePanel.Visible = false;
				_settingPathPanel.Visible = true;
				_settingPathPanel._btnNext.Focus();
			};

			_settingPathPanel.MoveNextEvent += (sender, args) =>
			{
				// Stays on this step if the model rejects the path or the user declines to install
				// into an existing folder.
				if (!IsPathValid()) return;

				_settingPathPanel.Visible = false;
				_confirmationPanel.Visible = true;
				_confirmationPanel._btnNext.Focus();
			};

			_settingPathPanel.MovePreviousEvent += (sender, args) =>
			{
				_settingPathPanel.Visible = false;
				_welcomePanel.Visible = true;
				_welcomePanel._btnNext.Focus();
			};

			_confirmationPanel.MoveNextEvent += (sender, args) =>
			{
				try
				{
					// The wait cursor covers CanRunInstall, which can block for about ten seconds;
					// the finally block restores the cursor if the check throws.
					Cursor.Current = Cursors.WaitCursor;

					var installed = CanRunInstall();

					Cursor.Current = Cursors.Default;

					if (installed)
					{
						_confirmationPanel.Visible = false;
						_progressPanel.Visible = true;

						RunInstall();
					}
					else
					{
						// The instance never reported as installed, so the wizard stays on the
						// confirmation step and the user can try again.
						MessageBox.Show(String.Format(Messages.AplikaceNeniNainstalovana, _settings.ProductName), Messages.Instalace, MessageBoxButtons.OK,
										MessageBoxIcon.Exclamation);
					}
				}
				catch (Exception ex)
				{
					HandleError(ex);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
				}
			};

			_confirmationPanel.MovePreviousEvent += (sender, args) =>
			{
				_confirmationPanel.Visible = false;
				_settingPathPanel.Visible = true;
				_settingPathPanel._btnNext.Focus();
			};

			_progressPanel.MoveNextEvent += (sender, args) =>
			{
				_progressPanel.Visible = false;
				// The option to run the application is offered only when the worker returned an
				// executable path.
				_finishPanel.CanExecuteApp = !string.IsNullOrEmpty(_installedApplicationExecutablePath);
				_finishPanel.Visible = true;
				_finishPanel._btnNext.Focus();
			};

			_finishPanel.MoveNextEvent += (sender, args) =>
			{
				// Success has to be set before Close because Wizard_FormClosing reads it.
				// Cancelling from this panel leaves the designer default false, so nothing is
				// launched.
				_finishPanel.Success = true;
				Close();
			};

			_welcomePanel.CancelEvent += (sender, args) => Close();
			_settingPathPanel.CancelEvent += (sender, args) => Close();
			_confirmationPanel.CancelEvent += (sender, args) => Close();
			_finishPanel.CancelEvent += (sender, args) => Close();
		}

		/// <summary>
		/// Adds a trace appender and an appending file appender under the user's Personal folder to
		/// the root logger, both using one pattern layout (date, thread, level padded to five,
		/// message). Debug mode logs everything; otherwise only errors are logged.
		/// </summary>
		private void ConfigureLogging()
		{
			var hierarchy = (Hierarchy)LogManager.GetRepository();

			#region Trace

			var traceAppender = new TraceAppender();

			var patternLayout = new PatternLayout
			{
				ConversionPattern = "%d [%t] %-5p %m%n"
			};

			patternLayout.ActivateOptions();

			traceAppender.Layout = patternLayout;
			traceAppender.ActivateOptions();
			hierarchy.Root.AddAppender(traceAppender);

			#endregion Trace

			#region File appender

			var fileAppender = new FileAppender();
			fileAppender.Layout = patternLayout;
			fileAppender.AppendToFile = true;
			fileAppender.File = Path.Combine(
				   Environment.GetFolderPath(Environment.SpecialFolder.Personal),
				   "Pririnia/Installer.txt");
			fileAppender.ActivateOptions();
			hierarchy.Root.AddAppender(fileAppender);

			#endregion File appender

			hierarchy.Root.Level = _settings.IsRunningAsDebug ? Level.All : Level.Error;
			hierarchy.Configured = true;
		}

		protected override void OnLoad(EventArgs e)
		{
			// An empty display name falls back to ProductName for the title and both panels.
			string productDisplayName = string.IsNullOrEmpty(_settings.ProductDisplayName) ? _settings.ProductName : _settings.ProductDisplayName;
			Text = Messages.InstalaceProduktu + " " + productDisplayName;
			if (_settings.ProductName == ProductNamesConstants.Cygnus)
			{
				Icon = Resources.Cygnus_instal_icon;
			}

			_welcomePanel.Instance = _settings.InstanceName;
			_welcomePanel.Product = productDisplayName;
			_welcomePanel.Company = _settings.CompanyName;
			_welcomePanel.InstanceLabelText = _settings.InstanceLabelText;

			_confirmationPanel.Instance = _settings.InstanceName;
			_confirmationPanel.Product = productDisplayName;

			var netInstalled = new InstallServices(_settings, null).GetNETInstaller().IsNETInstalled();
			// The .NET download progress is shown only when the framework check reports it
			// missing.
			_progressPanel.NetFrmProgress.Visible = !netInstalled;

			ConfigureLogging();
		}

		private void Wizard_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The finish step closes without a prompt. Every other step asks, and answering No
			// cancels the close.
			if (_finishPanel.Visible)
			{
				if (_finishPanel.Success && _finishPanel.ShouldExecuteApp && !string.IsNullOrEmpty(_installedApplicationExecutablePath))
				{
					ExecuteApplication(_installedApplicationExecutablePath);
				}
			}
			else
			{
				var title = "Ukončit průvodce instalací";
				var message =
					"Instalace nebyla zcela dokončena. Jestliže nyní ukončíte průvodce instalací, produkt nebude nainstalován." +
					"\n\n" +
					"Průvodce instalací můžete znovu spustit kdykoliv jindy a dokončit instalaci." +
					"\n\n" +
					"Chcete ukončit průvodce instalací?";

				var result = MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.No) e.Cancel = true;
			}
		}

		private void ExecuteApplication(string executePath)
		{
			Process.Start(executePath);
		}

		/// <summary>
		/// MessageException is logged at Info level and ErrorException at Error level, and each
		/// shows its own message. Any other exception is logged but shows only the generic text.
		/// With applicationExit, the process ends with exit code 1.
		/// </summary>
		private void HandleError(Exception exception, bool applicationExit = false)
		{
			var messageException = exception as MessageException;
			var errorException = exception as ErrorException;

			if (messageException != null)
			{
				_log.Info(messageException);
				MessageBox.Show(messageException.Message, Messages.Instalace, MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
			}
			else if (errorException != null)
			{
				_log.Error(errorException);
				MessageBox.Show(errorException.Message, Messages.ChybaInstalace, MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
			}
			else
			{
				_log.Error(exception);
				MessageBox.Show(Messages.NeocekavanaChyba, Messages.ChybaInstalace, MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
			}

			if (applicationExit)
			{
				Environment.Exit(1);
			}
		}

		/// <summary>
		/// Trims each segment and replaces invalid file-name characters with '_', except in a
		/// leading volume segment. It then trims trailing dots from the whole path. On Windows, "
		/// C: \ My|App \ v1. " becomes "C:\My_App\v1". Null or empty input is returned unchanged.
		/// </summary>
		private string NormalizePath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return path;

			var illegalFileCharsPattern =
				string.Format("[{0}]", System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars())));

			var elements =
				(from x in path.Split(Path.DirectorySeparatorChar)
				 select x.Trim()).ToArray();

			var hasRootInPath = elements.Length > 0 && elements.First().EndsWith(Path.VolumeSeparatorChar.ToString());

			var fullPath = (
				  from x in elements.Take(hasRootInPath ? 1 : 0)
					.Concat(
						from x in elements.Skip(hasRootInPath ? 1 : 0)
						select System.Text.RegularExpressions.Regex.Replace(x, illegalFileCharsPattern, "_")
					)
				  select x).ToArray();

			return string.Join(Path.DirectorySeparatorChar.ToString(), fullPath).TrimEnd('.');
		}

		private bool IsPathValid()
		{
			// Because of the short-circuit, the existing-folder prompt appears only for a path the
			// model accepts.
			return ValidatePath() &&
				   CheckPathExist();
		}

		private bool CheckPathExist()
		{
			var valid = true;

			if (Directory.Exists(Model.InstallationPath))
			{
				var message = string.Format("Složka {1}{1}{0}{1}{1} již existuje. Má se přesto nainstalovat do této složky?", Model.InstallationPath, Environment.NewLine);
				// The default button is No, so pressing Enter declines installing into the
				// existing folder.
				valid = MessageBox.Show(message, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
			}

			return valid;
		}

		private bool ValidatePath()
		{
			try
			{
				Model.ValidatePath();
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// The worker's Result is the executable path returned by ExecuteInstall. It has to be
		/// stored before the next event is raised, because that handler reads it to enable the run
		/// option.
		/// </summary>
		private void InstallWorkerFinished(object sender, RunWorkerCompletedEventArgs args)
		{
			Cursor = Cursors.Default;

			var exception = args.Error;
			if (exception == null)
			{
				_installedApplicationExecutablePath = (string)args.Result;
				_progressPanel.RaiseMoveNextEvent(this, EventArgs.Empty);
				_progressPanel._lblIntroductionTitle.Text = "Instalace dokončena.";
			}
			else
			{
				HandleError(exception, true);
			}
		}

		private bool CanRunInstall()
		{
			// Makes up to ten attempts, one second apart, and returns on the first success. An
			// exception from InstanceInstalled is rethrown by GetResult into the caller's catch.
			var installService = new InstallServices(_settings, null);
			for (int i = 0; i < 10; i++)
			{
				// Mono's WCF client sometimes never completes a call made on a thread with the Windows
				// Forms synchronization context, so the check runs on a pool thread while this one waits.
				if (Task.Run(() => installService.InstanceInstalled()).GetAwaiter().GetResult())
					return true;
				System.Threading.Thread.Sleep(1000);
			}
			return false;
		}

		private void RunInstall()
		{
			// Exceptions during setup exit the application here. Exceptions thrown inside DoWork
			// arrive instead as args.Error in InstallWorkerFinished, which also exits.
			var backgroundWorker = new BackgroundWorker();
			_progressPanel.ProductProgress.ProgressText = Messages.StahovaniBalicku;
			_progressPanel.NetFrmProgress.ProgressText = Messages.StahovaniDotNet;

			try
			{
				var installService = new InstallServices(_settings, _progressPanel.NetFrmProgress);
				var controller = new InstallController(installService, Model.InstallationPath, _progressPanel.ProductProgress);

				backgroundWorker.DoWork += (ss, ee) =>
				{
					ee.Result = controller.ExecuteInstall();
				};

				backgroundWorker.RunWorkerCompleted += InstallWorkerFinished;

				Cursor = Cursors.WaitCursor;
				backgroundWorker.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				HandleError(ex, true);
			}
		}
	}
}
