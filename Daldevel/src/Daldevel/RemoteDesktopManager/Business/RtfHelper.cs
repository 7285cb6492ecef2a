/*
 * Converts RTF text to plain text or to minimal HTML using the Itenso RTF parser. ParseRtf builds
 * a structure tree, and each converter walks only the root group's direct contents. It maps
 * paragraph tags to line breaks and, for HTML, bold, italic and underline tags to matching
 * elements. Elements of any other kind, such as nested groups, are skipped. Parse failures are
 * logged and swallowed, giving an empty result for HTML and the unchanged input for text.
 */
using System;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Itenso.Rtf;
using Itenso.Rtf.Parser;
using Itenso.Rtf.Support;

namespace Daldevel.RemoteDesktopManager.Business;

public static class RtfHelper
{
	/// <summary>
	/// Returns empty for null or empty input. When conversion itself throws, ConvertToBasicHtml
	/// returns null, which is passed on as is.
	/// </summary>
	public static string ToHtml(string rtf)
	{
		if (string.IsNullOrEmpty(rtf))
			return string.Empty;

		// Parse
		var rtfStructure = ParseRtf(rtf);

		if (rtfStructure == null)
		{
			LogManager.LogSilentError("Unable to parse RTF["+rtf+"]");

			// Important to return an empty string, otherwise the calling function could loop forever 
			return string.Empty;
		}

		// Convert
		return ConvertToBasicHtml(rtfStructure);
	}

	public static string ToText(string rtf)
	{
		if (string.IsNullOrEmpty(rtf))
			return string.Empty;

		// Parse
		var rtfStructure = ParseRtf(rtf);

		if (rtfStructure == null)
		{
			// On a parse failure the raw RTF is returned, so callers still get some text.
			return rtf;
		}

		// Convert
		return ConvertToText(rtfStructure);
	}

	private static string ConvertToBasicHtml(IRtfGroup rtfStructure)
	{
		// converting the parsed rtf structure into text
		try
		{
			StringBuilder text = new StringBuilder();

			foreach (IRtfElement element in rtfStructure.Contents)
			{
				switch (element.Kind)
				{
					// Exact tag strings are checked before the bare tag names "pard" and "par", so
					// those fallbacks only catch tags whose full form did not match earlier.
					case RtfElementKind.Tag:

						IRtfTag tag = (IRtfTag)element;

						// generate line breaks
						if (tag.ToString() == "\\par")
							text.Append("\r\n");
						else if (tag.ToString() == "\\b") // bold Start
							text.Append("<b>");
						else if (tag.ToString() == "\\b0") // bold End
							text.Append("</b>");
						else if (tag.ToString() == "\\i") // italic Start
							text.Append("<i>");
						else if (tag.ToString() == "\\i0") // italic End
							text.Append("</i>");
						else if (tag.ToString() == "\\ul") // underline Start
							text.Append("<u>");
						else if (tag.ToString() == "\\ulnone") // underline End
							text.Append("</u>");
						else if (tag.ValueAsText == "pard")
							text.Append("\r\n");
						else if( tag.ValueAsText == "par")
							text.Append("\r\n\r\n");
						break;

					case RtfElementKind.Text:
						IRtfText plainText = (IRtfText)element;
						// "&" is replaced first; otherwise the ampersands added for "&lt;" and
						// "&gt;" would be escaped a second time.
						text.Append(plainText.Text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
						break;
				} // switch
			} // foreach

			return text.ToString();
		}
		catch(Exception ex)
		{
			LogManager.LogDebug(ex);
			return null;
		}

	}


	private static string ConvertToText(IRtfGroup rtfStructure)
	{
		try
		{
			// converting the parsed rtf structure into text
			StringBuilder text = new StringBuilder();

			foreach (IRtfElement element in rtfStructure.Contents)
			{
				switch (element.Kind)
				{
					// Only paragraph tags matter here; formatting tags add nothing to plain text.
					case RtfElementKind.Tag:

						IRtfTag tag = (IRtfTag)element;

						// generate line breaks
						if (tag.ToString() == "\\par")
							text.Append("\r\n");
						else if (tag.ValueAsText == "pard")
							text.Append("\r\n");
						else if (tag.ValueAsText == "par")
							text.Append("\r\n\r\n");
						break;

					case RtfElementKind.Text:
						IRtfText plainText = (IRtfText)element;
						text.Append(plainText.Text);
						break;
				} // switch
			} // foreach

			return text.ToString();
		}
		catch(Exception ex)
		{
			LogManager.LogDebug(ex);
			return null;
		}

	}

	/// <summary>
	/// Returns the root group built by the listener, or null when parsing throws.
	/// </summary>
	private static IRtfGroup ParseRtf(string rtf)
	{
		// parsing a rtf string
        try
        {
            RtfParserListenerStructureBuilder structureBuilder = new RtfParserListenerStructureBuilder();
            RtfParser parser = new RtfParser(new IRtfParserListener[] { structureBuilder });

            // ignore all content after the first root group is complete
            parser.IgnoreContentAfterRootGroup = true;

            RtfSource source = new RtfSource(rtf);
            parser.Parse(source);
            return structureBuilder.StructureRoot;
        }
        catch(Exception ex)
        {
            LogManager.LogDebug(ex);
            return null;
        }

	}
}
