using System;


/// <summary>
/// Extension methods for the System.String class
/// Is used to add some new functions to the String class
/// </summary>
public static class StringExtensions
{
	/// <summary>
	/// Unescape the XML style escape sequences in to regular strings
	/// Used when loading csv files which have been escaped
	/// </summary>
	public static string UnescapeXML( this string s )
	{
		// Null and empty strings are returned unchanged.
		if (string.IsNullOrEmpty (s))
			return s;

		string copy = s;
		copy = copy.Replace( "&apos;", "\'" );
		copy = copy.Replace( "&quot;", "\"" );
		copy = copy.Replace( "&gt;", ">" );
		copy = copy.Replace( "&lt;", "<" );
		// &amp; goes last so "&amp;lt;" becomes "&lt;", not "<".
		copy = copy.Replace( "&amp;", "&" );
		return copy;
	}
}
