using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;

using System.Windows.Forms;


namespace SetupAction {
	/// <summary>
	/// Marks the class so the install tooling runs it as a custom action.
	/// </summary>
	[RunInstallerAttribute(true)]
	public class MyInstallerClass : System.Configuration.Install.Installer {
		public MyInstallerClass() {
			// Attach the 'Committed' event.
			this.Committed+=new InstallEventHandler(MyInstaller_Committed);
			// Attach the 'Committing' event.
			this.Committing+=new InstallEventHandler(MyInstaller_Committing);
		}

		// Event handler for 'Committing' event.
		private void MyInstaller_Committing(object sender, InstallEventArgs e) {
		
		}

		// Event handler for 'Committed' event.
		private void MyInstaller_Committed(object sender, InstallEventArgs e) {
			
			// Exceptions are caught and only shown to the user, so a failure here never fails or
			// rolls back the install. The config file then stays as shipped.
			try {
				// Retrieve the path to the folder containing the application.
				// From this point on, any references to application folder are based on the value returned by the below code.
				string installFolder=Context.Parameters["target"];

				// Retrieve the path to the Setup.MDB (or whatever database was used as the source of the setup process.
				string databaseFile = Context.Parameters["database"];
			
				// Extract just the name of the database.
				string databaseName=Path.GetFileNameWithoutExtension(databaseFile);
			
				// Special Handling for Setup.mdb!
				if ( databaseName.ToLower() != "setup" ) {
					
					// SINGLE Affiliate install...
					// Just grab the name of the CONFIG file.  We don't know the name ahead of time.
					string[] installFiles = Directory.GetFiles(installFolder,"*.config");

					// We should only have ONE file here!
					if ( installFiles.Length==1 ) {

						// Read in the Content of the Config File
						string configFile = installFiles[0];
						// Nothing is written unless exactly one .config file sits in the install
						// folder.
						StreamReader sr = File.OpenText(configFile);
						string fileContents = sr.ReadToEnd();
						sr.Close();
						
						// Create the affiliate ID code.
						fileContents = fileContents.Replace("<add key=\"AffiliateID\"\tvalue=\"0\" />", "<add key=\"AffiliateID\"\tvalue=\"" + databaseName + "\" />");
						
						// Write the content back to the Config File.
						// Write to the Output File.
						StreamWriter outputFile = new StreamWriter(configFile,false);
						// Replace only matches the exact template text, with a tab before value
						// and AffiliateID "0". Any other spacing leaves the file unchanged. A
						// database named 1234.mdb writes value="1234".
						outputFile.Write(fileContents);
						outputFile.Close();

					}

				} else {

					// WE HAVE A MULTI-AFFILIATE INSTALL!!

					// We have to Retrieve the data from the Ini file that is stored in the sourcedir along with the MDB File.
					// We don't know the location of the file, so we will have to retrieve the path to that file so we can load it directly.
					string iniFile = Path.Combine(Path.GetDirectoryName(databaseFile), "setup.ini");

					// Read the Contents of the INI FILE
			        Ini.IniFile Ini = new Ini.IniFile(iniFile);

					// Read the affiliate type and ID.
					string affType = Ini.IniReadValue("Affiliate","AffiliateType");
					// Both values must be non-empty, or the config is left untouched. setup.ini is
					// read from the folder holding the database, not from the install folder.
					string affID = Ini.IniReadValue("Affiliate","AffiliateID");

					// If we got one, continue.
					if (( affType.Length>0 ) && ( affID.Length>0)) {
						
						// Extract the names of the CONFIG files in the Installation directory.
						// This way we can handle changes in the name.
						string[] installFiles = Directory.GetFiles(installFolder,"*.config");
						
						// We should only have ONE file here!
						if ( installFiles.Length==1 ) {
							
							// Read in the Content of the Config File
							string configFile = installFiles[0];
							StreamReader sr = File.OpenText(configFile);
							string fileContents = sr.ReadToEnd();
							sr.Close();

							// Create the affiliate type code.
							fileContents = fileContents.Replace("<add key=\"AffiliateType\"\tvalue=\"\" />", "<add key=\"AffiliateType\"\tvalue=\"" + affType + "\" />");

							// Create the affiliate ID code.
							fileContents = fileContents.Replace("<add key=\"AffiliateID\"\tvalue=\"0\" />", "<add key=\"AffiliateID\"\tvalue=\"" + affID + "\" />");
						
							// Write the content back to the Config File.
							// Write to the Output File.
							StreamWriter outputFile = new StreamWriter(configFile,false);
							outputFile.Write(fileContents);
							outputFile.Close();
						}
					}
				}
			} catch ( Exception err ) {
				MessageBox.Show(err.Message,"Setup Notice");
			}
		}


		// This method is called during the install phase.
		public override void Install(IDictionary savedState) {
			base.Install(savedState);
		}

		// This method is called during the commit phase.
		public override void Commit(IDictionary savedState) {
			// Only calls the base, which raises the Committing and Committed events attached in
			// the constructor.
			base.Commit(savedState);
		}

		// This method is called for a rollback.
		public override void Rollback(IDictionary savedState) {
			base.Rollback(savedState);
		}
		public static void Main() {
		}
	}
}
