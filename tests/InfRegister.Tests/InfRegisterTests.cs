using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace InfRegister.Tests
{
	public class InfRegisterTests
	{
		// Runs InfRegister.exe as a user would, with its temp folder (the log's home) and the
		// driver store of the setupapi stand-in in a fresh folder; returns the log.
		private static string Run(string dir, string argument)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InfRegister.exe");
			// On Unix the exe runs under mono, with its path passed as the first argument.
			bool mono = Environment.OSVersion.Platform == PlatformID.Unix;
			var psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "\"" + argument + "\"") { UseShellExecute = false };
			// TMPDIR points the child's temp folder, where the log is written, at dir.
			psi.EnvironmentVariables["TMPDIR"] = dir;
			psi.EnvironmentVariables["SETUPAPI_DRIVER_STORE"] = Path.Combine(dir, "store");
			using (Process p = Process.Start(psi))
			{
				p.WaitForExit(60000);
			}
			return File.ReadAllText(Path.Combine(dir, "InfRegister.log"));
		}

		[Fact]
		public void CopiesTheInfIntoTheDriverStore()
		{
			// A fresh folder per test keeps logs and stores from mixing between runs.
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string inf = Path.Combine(dir, "driver.inf");
			File.WriteAllText(inf, "[Version]\r\nSignature=\"$Windows NT$\"\r\n");

			string log = Run(dir, inf);

			Assert.Contains("success:True", log);
			// The first INF copied into an empty store is named oem0.inf.
			string stored = Path.Combine(dir, "store", "oem0.inf");
			Assert.Contains("Destination:" + stored, log);
			Assert.Equal(File.ReadAllText(inf), File.ReadAllText(stored));
			Directory.Delete(dir, true);
		}

		[Fact]
		public void LogsTheFailureForAMissingInf()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);

			string log = Run(dir, Path.Combine(dir, "missing.inf"));

			Assert.Contains("success:False", log);
			// Error 2 is the Win32 file-not-found code.
			Assert.Contains("GetLastError:2", log);
			Assert.Contains("LastErrorMessage:", log);
			Directory.Delete(dir, true);
		}
	}
}
