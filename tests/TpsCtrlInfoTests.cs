/*
 * Tests the information view through OpenView on Controller.xml and Bare.xml. They tap rows and
 * then check the row labels, the icons, the text box text, whether refresh is enabled, the scroll
 * position, and disposal. Each test opens its own window inside a using block.
 */
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Controls;
using Xunit;

namespace ViewInformation.Tests
{
	public class TpsCtrlInfoTests
	{
		[Fact]
		public void OpenListsThePropertiesAndTheDevicesThatAreNotInternal()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				Assert.Equal(new[] { "Controller properties", "System properties", "Computer", "Board", "Panel" }, view.Rows);
				// Panel is the only starting row whose icon differs: 2 rather than 0.
				Assert.Equal(new[] { 0, 0, 0, 0, 2 }, view.Icons);
				Assert.False(view.RefreshButton.Enabled);
			}
		}

		[Fact]
		public void ControllerPropertiesExpandAndShowNameIdSystemAndBootApplication()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				string text = view.Tap("Controller properties");
				// The three child rows are inserted directly under the tapped row, ahead of System
				// properties, and its icon changes from 0 to 1.
				Assert.Equal(new[] { "Controller properties", "Network connections", "Installed systems", "System properties" }, view.Rows.Take(4));
				Assert.Equal(1, view.Icons[0]);
				// Each label gets its own line, with its value on the next line indented three
				// spaces, and every line ends in CRLF.
				Assert.Equal("Name:\r\n   C1\r\nController ID:\r\n   ID-1\r\nCurrent system:\r\n   Sys1\r\nBoot application:\r\n   RW 6.1\r\n", text);
			}
		}

		[Fact]
		public void InstalledSystemsAreListedAndLongNamesWrapped()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				// The long name breaks after 40 characters with a trailing hyphen, and the
				// remaining 10 characters go on a further indented line.
				Assert.Equal("Installed systems:\r\n   Sys1\r\n   ABCDEFGHIJABCDEFGHIJABCDEFGHIJABCDEFGHIJ-\r\n   abcdefghij\r\n",
					view.Tap("Controller properties", "Installed systems"));
			}
		}

		[Fact]
		public void NetworkShowsWanSettingsAndServicePort()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				view.Tap("Controller properties", "Network connections");
				Assert.Equal(new[] { "Network connections", "Service port", "WAN", "Installed systems" }, view.Rows.Skip(1).Take(4));
				// The fixed IP method is shown as "Fixed IP".
				Assert.Equal("IP method:\r\n   Fixed IP\r\nIP address:\r\n   10.0.0.2\r\nSubnet mask:\r\n   255.0.0.0\r\nDefault gateway:\r\n   10.0.0.1\r\n", view.Tap("WAN"));
				// An absent gateway is shown as "None".
				Assert.Equal("IP address:\r\n   192.168.125.1\r\nSubnet mask:\r\n   255.255.255.0\r\nDefault gateway:\r\n   None\r\n", view.Tap("Service port"));
			}
		}

		[Fact]
		public void BareControllerShowsNoBootApplicationNoSystemsAndNoAddresses()
		{
			using(OpenView view = new OpenView("Bare.xml"))
			{
				Assert.Equal(new[] { "Controller properties", "System properties" }, view.Rows);
				// Without a boot version, the Boot application lines are left out.
				Assert.Equal("Name:\r\n   C2\r\nController ID:\r\n   ID-2\r\nCurrent system:\r\n   Sys2\r\n", view.Tap("Controller properties"));
				// With no System elements, the text reads "No system installed".
				Assert.Equal("Installed systems:\r\n   No system installed\r\n", view.Tap("Installed systems"));
				view.Tap("Network connections");
				Assert.Equal("IP method:\r\n   None\r\n", view.Tap("WAN"));
			}
		}

		[Fact]
		public void SystemPropertiesExpandAndShowNameSerialNumberAndVersion()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				string text = view.Tap("System properties");
				Assert.Equal(new[] { "System properties", "Control module", "Drive modules", "Additional options", "Computer" }, view.Rows.Skip(1).Take(5));
				Assert.Equal("Name:\r\n   Sys1\r\nSerial number:\r\n   SN-1\r\nRobotWare version:\r\n   RW 6.1\r\n", text);
			}
		}

		[Fact]
		public void OptionsShowAdditionalWithVersionAndInstalledGroupsWithSubOptions()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				Assert.Equal("Additional options\r\n   -Arc version:\r\n      2.1\r\n      Tracking\r\n", view.Tap("System properties", "Additional options"));
				view.Tap("Control module");
				// Rows are now Controller properties, System properties, Control module and then
				// its child Options at index 3.
				Assert.Equal("Options", view.Rows[3]);
				Assert.Equal("Options:\r\n      Base\r\n      English\r\n   -Arc version:\r\n      2.1\r\n      Tracking\r\n", view.Tap("Options"));
			}
		}

		[Fact]
		public void DriveModulesExpandIntoModulesThatShowTheirOptions()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				view.Tap("System properties", "Drive modules");
				Assert.Equal(new[] { "Drive modules", "DM1", "DM2", "Additional options" }, view.Rows.Skip(3).Take(4));
				Assert.Equal("Name:\r\n   DM1\r\n", view.Tap("DM1"));
				// DM1 sits at index 4, so its Options row is at index 5.
				Assert.Equal("Options", view.Rows[5]);
				Assert.Equal("Options:\r\n      Drive A\r\n", view.Tap("Options"));
			}
		}

		[Fact]
		public void DevicesExpandAndListTheirPropertiesAndRefreshOnlyWhereThereAreAny()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				// A property prints as "- Name: Value Unit". Fan has no value and is shown as
				// "Unknown" followed by a space.
				Assert.Equal("- Memory: 256 MB\r\n- Fan: Unknown \r\n", view.Tap("Computer"));
				Assert.Equal(new[] { "Computer", "Disk", "Board" }, view.Rows.Skip(2).Take(3));
				Assert.Equal(2, view.Icons[3]);
				Assert.True(view.RefreshButton.Enabled);
				// Panel has no properties, so the text is empty and refresh is disabled again.
				Assert.Equal(string.Empty, view.Tap("Panel"));
				Assert.False(view.RefreshButton.Enabled);
			}
		}

		[Fact]
		public void RefreshListsTheDevicePropertiesAgain()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				string text = view.Tap("Computer");
				view.TextBox.Text = "typed";
				view.RefreshButton.PerformClick();
				// Refresh replaces the typed text with the same property text.
				Assert.Equal(text, view.TextBox.Text);
			}
		}

		[Fact]
		public void CollapseRemovesEveryDeeperRowBelow()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				// Tapping an expanded row again collapses it, along with the expanded Network
				// connections beneath it.
				view.Tap("Controller properties", "Network connections", "Controller properties");
				Assert.Equal(new[] { "Controller properties", "System properties", "Computer", "Board", "Panel" }, view.Rows);
				Assert.Equal(0, view.Icons[0]);
			}
		}

		[Fact]
		public void TheListScrollsAndExpandingARowNearTheBottomScrollsItsRowsIntoView()
		{
			using(OpenView view = new OpenView("Controller.xml"))
			{
				view.Tap("Controller properties", "Network connections", "System properties", "Control module", "Computer");
				Assert.Equal(2, view.List.TopItemIndex);
				view.Tap("Board");
				// Board is row 12. Expanding it makes it the top row, so its child Chip at 13
				// comes into view.
				Assert.Equal(12, view.List.TopItemIndex);
				Assert.Equal("Chip", view.Rows[13]);
				view.Wheel(1);
				Assert.Equal(12 - SystemInformation.MouseWheelScrollLines, view.List.TopItemIndex);
			}
		}

		[Fact]
		public void ClosingTheWindowDisposesTheViewAndItsControls()
		{
			OpenView view = new OpenView("Controller.xml");
			view.Window.Close();
			Assert.True(view.View.IsDisposed);
			Assert.True(view.List.IsDisposed);
			Assert.True(view.TextBox.IsDisposed);
		}

		[Fact]
		public void AViewWithNoControllerIsEmptyAndDisposes()
		{
			// With a null controller, the view adds no child controls.
			TpsCtrlInfo view = new TpsCtrlInfo(null);
			Assert.Empty(view.Controls);
			view.Dispose();
			Assert.True(view.IsDisposed);
		}
	}
}
