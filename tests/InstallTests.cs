/*
 * Runs the installer through InstallHost against a fresh temporary app folder holding one config
 * file, then checks what was written into that config and which message boxes appeared. The
 * constructor writes the config before each test, and Dispose deletes the whole folder afterwards.
 * Install closes every open form on a timer, so a message box raised during install neither blocks
 * the test nor goes unnoticed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SetupAction.Tests {
	public class InstallTests : IDisposable {
		/// <summary>
		/// The expected results are built by replacing these exact value strings, so editing them
		/// changes every assertion.
		/// </summary>
		private const string Config = "<appSettings>\n\t<add key=\"AffiliateType\"\tvalue=\"\" />\n\t<add key=\"AffiliateID\"\tvalue=\"0\" />\n</appSettings>\n";
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private readonly string app;
		private readonly string config;

		public InstallTests() {
			app = Path.Combine(folder, "app");
			Directory.CreateDirectory(app);
			config = Path.Combine(app, "App.exe.config");
			File.WriteAllText(config, Config);
		}

		public void Dispose() {
			Directory.Delete(folder, true);
		}

		// Runs the install through InstallHost and returns the captions of the message boxes it showed, each closed at once.
		private List<string> Install(string target, string database) {
			List<string> captions = new List<string>();
			Timer timer = new Timer();
			timer.Interval = 100;
			// A Windows Forms timer ticks only while a message loop runs, such as the loop of a
			// modal message box; that is when forms get recorded and closed.
			timer.Tick += delegate {
				foreach ( Form form in Application.OpenForms.Cast<Form>().ToList() ) {
					captions.Add(form.Text);
					form.Close();
				}
			};
			timer.Start();
			// The database path sits in the same folder where tests write setup.ini.
			InstallHost.Program.Main(new string[] { "/target=" + target, "/database=" + Path.Combine(folder, database) });
			timer.Dispose();
			return captions;
		}

		[Fact]
		public void SingleAffiliate_StampsDatabaseNameIntoTheConfig() {
			// For "Acme42.msi", the expected AffiliateID is "Acme42".
			Assert.Empty(Install(app, "Acme42.msi"));
			Assert.Equal(Config.Replace("value=\"0\"", "value=\"Acme42\""), File.ReadAllText(config));
		}

		[Fact]
		public void SingleAffiliate_TwoConfigs_LeavesBothUnchanged() {
			File.WriteAllText(Path.Combine(app, "Other.config"), Config);
			Assert.Empty(Install(app, "Acme42.msi"));
			Assert.Equal(Config, File.ReadAllText(config));
			Assert.Equal(Config, File.ReadAllText(Path.Combine(app, "Other.config")));
		}

		[Fact]
		public void MultiAffiliate_StampsAffiliateSectionOfSetupIni() {
			// The [Other] value 9 must be ignored, while "affiliate", "AffiliateType = Partner"
			// and "affiliateid" still match, giving Partner and 77.
			File.WriteAllText(Path.Combine(folder, "setup.ini"), "[Other]\nAffiliateID=9\n[affiliate]\nAffiliateType = Partner\naffiliateid=77\n");
			Assert.Empty(Install(app, "Setup.msi"));
			Assert.Equal(Config.Replace("value=\"\"", "value=\"Partner\"").Replace("value=\"0\"", "value=\"77\""), File.ReadAllText(config));
		}

		[Fact]
		public void MultiAffiliate_WithoutAffiliateID_LeavesConfigUnchanged() {
			File.WriteAllText(Path.Combine(folder, "setup.ini"), "[Affiliate]\nAffiliateType=Partner\n");
			Assert.Empty(Install(app, "Setup.msi"));
			Assert.Equal(Config, File.ReadAllText(config));
		}

		[Fact]
		public void MissingInstallFolder_ShowsSetupNotice() {
			Assert.Equal(new[] { "Setup Notice" }, Install(Path.Combine(folder, "missing"), "Acme42.msi"));
		}
	}
}
