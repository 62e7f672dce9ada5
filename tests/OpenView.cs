/*
 * Drives the information view the way the example program opens it, and reaches the view's list,
 * text box and refresh button for the tests. The constructor builds the window and then looks up
 * those controls. Tap and Wheel build mouse messages at points computed from the list's row height
 * and top row, and Send delivers each one through the list's own message handling. Rows and Icons
 * read back the list's current state, and Dispose closes everything through the window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Controls;
using Button = DRAVEVIO.Robotics.Tps.Windows.Forms.Button;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using TextBox = DRAVEVIO.Robotics.Tps.Windows.Forms.TextBox;

namespace ViewInformation.Tests
{
	/// <summary>
	/// The view as the example opens it on a controller file of this folder, tapped as Windows Forms delivers a click.
	/// </summary>
	sealed class OpenView : IDisposable
	{
		public OpenView(string controllerFile)
		{
			// The file name is taken relative to the test assembly's folder, so the XML files are
			// found next to the built tests.
			this.Window = Example.Program.CreateWindow(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, controllerFile));
			// Showing the window creates the controls' handles and lays them out before any
			// message is sent to the list.
			this.Window.Show();
			// The view is the window's first and only control, as CreateWindow adds it.
			this.View = (TpsCtrlInfo)this.Window.Controls[0];
			// Single throws unless the view holds exactly one control of each of these types.
			this.List = this.View.Controls.OfType<ListView>().Single();
			this.TextBox = this.View.Controls.OfType<TextBox>().Single();
			this.RefreshButton = this.View.Controls.OfType<Button>().Single();
		}

		public readonly Form Window;
		public readonly TpsCtrlInfo View;
		public readonly ListView List;
		public readonly TextBox TextBox;
		public readonly Button RefreshButton;

		public string[] Rows
		{
			get
			{
				// Trimmed so that tests can compare labels without any spaces around a row's text.
				return this.List.Items.Select(item => item.Text.Trim()).ToArray();
			}
		}

		public int[] Icons
		{
			get
			{
				return this.List.Items.Select(item => item.ImageIndex).ToArray();
			}
		}

		/// <summary>
		/// Taps the rows of these labels in turn and returns the text box's text.
		/// </summary>
		public string Tap(params string[] labels)
		{
			foreach(string label in labels)
			{
				// Aims at the middle of the row on screen. For example, row 3 with top row 0 gives
				// y = 3 * 32 + 16 = 112, and the list's click handler maps that back to 0 + 112 /
				// 32 = 3.
				int y = (Array.IndexOf(this.Rows, label) - this.List.TopItemIndex) * ListView.RowHeight + ListView.RowHeight / 2;
				// The low word of lParam holds x = 20 and the high word holds y, so each press and
				// release lands at the same point.
				this.Send(0x201, 1, y << 16 | 20);
				this.Send(0x202, 0, y << 16 | 20);
			}
			return this.TextBox.Text;
		}

		public void Wheel(int notches)
		{
			// The wheel delta is 120 per notch in the high word of wParam. The list scrolls by
			// Delta * MouseWheelScrollLines / 120 rows, so one positive notch lowers TopItemIndex
			// by MouseWheelScrollLines.
			this.Send(0x20A, notches * 120 << 16, 100 << 16 | 20);
		}

		void Send(int msg, int wParam, int lParam)
		{
			object[] args = { Message.Create(this.List.Handle, msg, (IntPtr)wParam, (IntPtr)lParam) };
			// Calls Control's non-public WndProc on the list, so the message takes the path a real
			// one would and the list's mouse handlers run.
			typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this.List, args);
		}

		public void Dispose()
		{
			// Disposing the window also disposes the view and its controls.
			this.Window.Dispose();
		}
	}
}
