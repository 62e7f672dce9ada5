// Stand-in for the robot controller (DRAVEVIO.Robotics.Dcl): a controller whose state is read from one
// XML file (see SampleController.xml), serving only the members that the views call.
using System;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.Robotics.Dcl
{
	public enum IPMethod
	{
		None,
		Fixed,
		Dhcp,
	}

	public class Controller
	{
		/// <summary>
		/// Connects to the controller described by the file; it is then the connected one,
		/// which Devices and SystemInfo serve too.
		/// </summary>
		public Controller(string fileName)
		{
			this.Root = XDocument.Load(fileName).Root;
			Connected = this;
		}

		internal static Controller Connected;
		internal readonly XElement Root;

		public string Name
		{
			get
			{
				return this.Attribute("Name");
			}
		}

		public string Id
		{
			get
			{
				return this.Attribute("Id");
			}
		}

		public string SystemName
		{
			get
			{
				return this.Attribute("SystemName");
			}
		}

		public string VersionName
		{
			get
			{
				return this.Attribute("VersionName");
			}
		}

		/// <summary>
		/// The names of the installed systems, null where there are none.
		/// </summary>
		public string[] InstalledSystems
		{
			get
			{
				string[] names = this.Root.Elements("System").Select(e => (string)e.Attribute("Name")).ToArray();
				return names.Length > 0 ? names : null;
			}
		}

		public IPMethod IPConfiguration
		{
			get
			{
				return (IPMethod)Enum.Parse(typeof(IPMethod), this.Attribute("IPMethod"));
			}
		}

		public void GetIPSettings(ref string address, ref string subnetMask, ref string gateway)
		{
			address = this.Attribute("IPAddress");
			subnetMask = this.Attribute("SubnetMask");
			gateway = this.Attribute("Gateway");
		}

		string Attribute(string name)
		{
			return (string)this.Root.Attribute(name);
		}
	}

	/// <summary>
	/// The hardware devices of the connected controller.
	/// </summary>
	public class Devices : IDisposable
	{
		public Devices()
		{
			this._root = Controller.Connected.Root;
		}

		public Device[] GetDevices()
		{
			return Children(this._root);
		}

		public Device[] GetDevices(Device device)
		{
			return Children(device.Element);
		}

		public DeviceProperty[] GetProperties(Device device)
		{
			return device.Element.Elements("Property").Select(e => new DeviceProperty
			{
				Name = (string)e.Attribute("Name"),
				Value = (string)e.Attribute("Value"),
				Unit = (string)e.Attribute("Unit"),
				ValueExist = e.Attribute("Value") != null,
			}).ToArray();
		}

		public void Dispose()
		{
			this._root = null;
		}

		static Device[] Children(XElement element)
		{
			return element.Elements("Device").Select(e => new Device
			{
				Element = e,
				Name = (string)e.Attribute("Name"),
				Internal = (bool?)e.Attribute("Internal") ?? false,
			}).ToArray();
		}

		XElement _root;
	}

	public class Device
	{
		internal XElement Element;

		public string Name { get; internal set; }

		public bool Internal { get; internal set; }
	}

	public class DeviceProperty
	{
		public string Name { get; internal set; }

		public string Value { get; internal set; }

		public string Unit { get; internal set; }

		public bool ValueExist { get; internal set; }
	}
}
