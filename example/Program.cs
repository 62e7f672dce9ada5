using System;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Controls;

namespace Example
{
	/// <summary>
	/// Does the pendant's part: connects the controller of the file named as the first argument,
	/// creates the system information view on it and shows it in a window.
	/// </summary>
	public static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			// Without an argument, args[0] throws IndexOutOfRangeException before any window
			// opens.
			Application.Run(CreateWindow(args[0]));
		}

		/// <summary>
		/// Shared with the tests, which build the same window without running a message loop.
		/// </summary>
		public static Form CreateWindow(string controllerFile)
		{
			Form window = new Form();
			window.Text = "System information";
			window.ClientSize = new Size(638, 355);
			// The view is the window's only control; the tests read it back as Controls[0].
			window.Controls.Add(new TpsCtrlInfo(new Controller(controllerFile)));
			return window;
		}
	}
}
