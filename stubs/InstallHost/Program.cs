// Stand-in for Windows Installer / InstallUtil, which host SetupAction's installer on Windows.
using System.Collections;
using System.Configuration.Install;
using System.Reflection;

namespace InstallHost {
	public class Program {
		// Run as: InstallHost.exe /target=DIR /database=FILE
		public static void Main(string[] args) {
			SetupAction.MyInstallerClass installer = new SetupAction.MyInstallerClass();
			installer.Context = new InstallContext();
			foreach ( string arg in args ) {
				int equals = arg.IndexOf('=');
				installer.Context.Parameters[arg.Substring(1, equals-1)] = arg.Substring(equals+1);
			}
			Hashtable state = new Hashtable();
			// Install throwing ends the run; InstallUtil would roll back instead.
			installer.Install(state);
			// Mono's Installer raises no events, so raise them as Mono's installutil does.
			Call(installer, "OnCommitting", state);
			installer.Commit(state);
			Call(installer, "OnCommitted", state);
		}

		private static void Call(Installer installer, string name, IDictionary state) {
			typeof(Installer).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
		}
	}
}
