// Stand-in for the robot controller's system information (DRAVEVIO.Robotics.Dcl.SystemInfo):
// the modules and options of the connected controller's file, serving only the members that the views call.
using System;
using System.Linq;
using System.Xml.Linq;

namespace DRAVEVIO.Robotics.Dcl.SystemInfo
{
	public enum ModuleType
	{
		ControlModule,
		DriveModule,
	}

	public enum OptionType
	{
		NotSet,
		options,
		Additional,
	}

	public class Module
	{
		public string Name { get; internal set; }

		public Option[] Options { get; internal set; }
	}

	public class Option
	{
		public string Name { get; internal set; }

		public OptionType Type { get; internal set; }

		public string VersionInfo { get; internal set; }

		public Option[] SubOptions { get; internal set; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Binds the system information to the connected controller. The file's texts have one language only.
		/// </summary>
		public static void Init(string language)
		{
			_root = Controller.Connected.Root;
		}

		public static string SerialNumber
		{
			get
			{
				return (string)_root.Attribute("SerialNumber");
			}
		}

		public static void GetInstalledModules(ModuleType type, ref Module[] modules)
		{
			modules = _root.Elements(type.ToString()).Select(e => new Module
			{
				Name = (string)e.Attribute("Name"),
				Options = Options(e, OptionType.NotSet),
			}).ToArray();
		}

		/// <summary>
		/// The system's installed options of the type; NotSet: all of them.
		/// </summary>
		public static void GetInstalledOptions(OptionType type, out Option[] options)
		{
			options = Options(_root, type);
		}

		public static void GetInstalled_AdditionalOptions(OptionType type, out Option[] options)
		{
			options = Options(_root, OptionType.Additional);
		}

		/// <summary>
		/// The options in the element, of the type or all for NotSet; an option's Type is "options" where the file gives none.
		/// </summary>
		static Option[] Options(XElement element, OptionType type)
		{
			return element.Elements("Option").Select(e => new Option
			{
				Name = (string)e.Attribute("Name"),
				Type = (OptionType)Enum.Parse(typeof(OptionType), (string)e.Attribute("Type") ?? "options"),
				VersionInfo = (string)e.Attribute("Version"),
				SubOptions = Options(e, OptionType.NotSet),
			}).Where(o => type == OptionType.NotSet || o.Type == type).ToArray();
		}

		static XElement _root;
	}
}
