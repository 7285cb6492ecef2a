/*
 * Holds a registration entry (name, serial, software, version) that round-trips through an XML
 * string via the shared serialization helpers. The Serial setter rewrites line breaks so stored
 * serials use CRLF, and FirstSerial exposes only the first line of that text.
 */
using System;
using System.ComponentModel;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SerialDataEntryConfiguration
	{
		private string serial;

		public SerialDataEntryConfiguration()
		{
			Serial = string.Empty;
			RegistrationName = string.Empty;
			Software = string.Empty;
			Version = string.Empty;
		}

		public string RegistrationName { get; set; }

		public string FirstSerial
		{
			get { return Daldevel.Utils.StringUtils.FirstLine(Serial); }
		}

		[DefaultValue("")]
		public string Serial
		{
			get => serial;
			set => serial = ReplaceXmlLine(value);
		}

		[DefaultValue("")]
		public string Software { get; set; }

		[DefaultValue("")]
		public string Version { get; set; }

		public static SerialDataEntryConfiguration FromXml(string parameters)
		{
			return SerializationUtils.LoadObjectFromString<SerialDataEntryConfiguration>(parameters, true);
		}

		public string ToXml()
		{
			return SerializationUtils.SaveObjectToString(this);
		}

		private static string ReplaceXmlLine(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}

			if (value.Contains("\r\n"))
			{
				return value;
			}
			if (value.IndexOf("\r", StringComparison.Ordinal) < 0 && value.IndexOf("\n", StringComparison.Ordinal) < 0)
			{
				return value;
			}
			// Example: "A\nB\rC" becomes "A\nB\nC", then "A\r\nB\r\nC". Input that already holds
			// any CRLF pair was returned unchanged by the earlier check, even if bare breaks
			// remain.
			return value.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
		}
	}
}
