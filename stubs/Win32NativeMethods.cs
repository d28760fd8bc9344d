// Stand-in for the Windows API calls the program makes (user32, shell32, kernel32), done with .NET so they work on any system.
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public static class Win32NativeMethods
{
	public const int MOVEFILE_DELAY_UNTIL_REBOOT = 4;
	private const int SW_RESTORE = 9;

	/// <summary>Restores (SW_RESTORE) or shows the window of a form of this program.</summary>
	public static bool ShowWindow(HandleRef hWnd, int nCmdShow)
	{
		Form form = Control.FromHandle(hWnd.Handle) as Form;
		if (form == null)
			return false;
		if (nCmdShow == SW_RESTORE)
			form.WindowState = FormWindowState.Normal;
		form.Show();
		return true;
	}

	/// <summary>Runs a program or opens a file with the system's handler.</summary>
	public static int ShellExecute(HandleRef hWnd, string operation, string file, string parameters, string directory, int showCmd)
	{
		try
		{
			Process.Start(new ProcessStartInfo(file, parameters) { WorkingDirectory = directory, UseShellExecute = true });
			return 33;
		}
		catch (System.ComponentModel.Win32Exception)
		{
			return 2;
		}
	}

	/// <summary>Moves a file now; a move held until the next restart is not possible here.</summary>
	public static bool MoveFileEx(string existingFileName, string newFileName, int flags)
	{
		if ((flags & MOVEFILE_DELAY_UNTIL_REBOOT) != 0 || newFileName == null)
			return false;
		File.Move(existingFileName, newFileName);
		return true;
	}

	/// <summary>The file exists and another handle keeps it from being opened for writing.</summary>
	public static bool FileIsLocked(string fileName)
	{
		if (!File.Exists(fileName))
			return false;
		try
		{
			using (File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				return false;
		}
		catch (IOException)
		{
			return true;
		}
		catch (System.UnauthorizedAccessException)
		{
			return true;
		}
	}
}
