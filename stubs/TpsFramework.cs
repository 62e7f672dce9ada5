// Stand-in for the teach pendant's framework (DRAVEVIO.Robotics.Tps, .Globalization, .Resources):
// only the members that the views call, doing their work with plain Windows Forms and .NET.
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps
{
	/// <summary>
	/// The base of the pendant's controls.
	/// </summary>
	public class TpsControl : Control
	{
	}

	/// <summary>
	/// The framework's exception.
	/// </summary>
	public class GeneralException : Exception
	{
		public GeneralException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public static class ExceptionHelp
	{
		/// <summary>
		/// Wraps the exception in a GeneralException that names the sender and the method, and throws it.
		/// </summary>
		public static void GenerateException(object sender, string method, Exception ex)
		{
			throw new GeneralException(string.Format("{0}.{1}: {2}", sender.GetType().Name, method, ex.Message), ex);
		}

		public static void ReThrowException(object sender, string method, GeneralException gex)
		{
			throw gex;
		}

		/// <summary>
		/// The last stop in an event handler: reports the error and returns.
		/// </summary>
		public static void HandleException(object sender, string method, Exception ex)
		{
			Console.Error.WriteLine("{0}.{1}: {2}", sender.GetType().Name, method, ex.Message);
		}
	}

	public static class TpsFont
	{
		public static readonly Font Font10b = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
		public static readonly Font Font12b = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
	}
}

namespace DRAVEVIO.Robotics.Tps.Globalization
{
	public static class TpsCultureInfo
	{
		/// <summary>
		/// The current language, from the current UI culture.
		/// </summary>
		public static string GetLanguage()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}
	}
}

namespace DRAVEVIO.Robotics.Tps.Resources
{
	/// <summary>
	/// Serves the resources of the view's assembly that creates it:
	/// its texts as Strings.resources, its images under their file names.
	/// </summary>
	public class TpsResourceManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TpsResourceManager()
		{
			this._assembly = Assembly.GetCallingAssembly();
			this._strings = new ResourceManager("Strings", this._assembly);
		}

		public string GetString(string key)
		{
			return this._strings.GetString(key);
		}

		public Image GetImage(string fileName)
		{
			return Image.FromStream(this._assembly.GetManifestResourceStream(fileName));
		}

		Assembly _assembly;
		ResourceManager _strings;
	}
}
