using System.Text;
using torneTec.SetupGen.Helpers.Logging;
using System;

namespace torneTec.SetupGen.Helpers.Parser
{

    /// <summary>
    /// Helper class to parse strings
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Gets a specific property from a string.
        /// </summary>
        /// <param name="requestedProperty">Name of the property."</param>
        /// <param name="strToParse">String to parse.</param>
        /// <returns>Returns value of the property of "" if the property could no be found.</returns>
        public static string GetPropertyFromString(string requestedProperty, string strToParse)
        {
            string property = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(requestedProperty) && !string.IsNullOrEmpty(strToParse))
                {
                    strToParse = strToParse.Trim();

                    const string EQUAL_SIGN = "=";
                    const string DOUBLE_QUOTE = "\"";

                    string requestedString = requestedProperty + EQUAL_SIGN;

                    // The input must be longer than "name=" so that at least one character follows
                    // the equal sign; this keeps the Substring below in range when the match ends
                    // the string.
                    if (strToParse.Length <= requestedString.Length)
                    {
                        return string.Empty;
                    }


                    // Only the first occurrence is examined; if that one fails the blank check
                    // below, later occurrences are not tried.
                    int indexOfSearchedProperty = strToParse.IndexOf(requestedString, StringComparison.Ordinal);

                    if (indexOfSearchedProperty < 0)
                    {
                        return string.Empty;
                    }


                    // Is there a preceding character, but not an blank, then return String.Empty
                    if (indexOfSearchedProperty > 0)
                    {
                        string firstCharOfRequestedString = strToParse.Substring(indexOfSearchedProperty - 1, 1);
                        // This rejects matches inside a longer name, e.g. "XNAME=1" when asking
                        // for "NAME".
                        if (!firstCharOfRequestedString.Equals(" "))
                        {
                            return string.Empty;
                        }
                    }


                    indexOfSearchedProperty += requestedString.Length;
                    // If the match is the last thing in the string this Substring throws; the
                    // catch below turns that into an empty result.
                    string firstChar = strToParse.Substring(indexOfSearchedProperty, 1);
                    if (firstChar.Equals("\""))
                    {
                        // property containing a string
                        int firstDoubleQuote = indexOfSearchedProperty + DOUBLE_QUOTE.Length;
                        // Given "A=\"x y\" B=2", the value is "x y" because spaces inside the
                        // quotes are kept; a missing closing quote makes IndexOf return -1 and
                        // Substring throw.
                        int secondDoubleQuote = strToParse.IndexOf(DOUBLE_QUOTE, firstDoubleQuote, StringComparison.Ordinal);

                        property = strToParse.Substring(firstDoubleQuote, secondDoubleQuote - firstDoubleQuote);
                    }
                    else
                    {
                        // property not containing a string
                        int firstChar1 = indexOfSearchedProperty;
                        int firstChar2 = -1;

                        // The search starts one past the value start, so an unquoted value is at
                        // least one character long; "A= B" yields a blank that the Trim below
                        // removes.
                        firstChar2 = strToParse.IndexOf(" ", firstChar1 + 1, StringComparison.Ordinal);

                        if (firstChar2 < 0)
                        {
                            firstChar2 = strToParse.Length;
                        }

                        property = strToParse.Substring(firstChar1, firstChar2 - firstChar1);
                    }

                    // Trim all DOUBLE_QUOTE
                    char[] delimiterChars = { '\"' };
                    property = property.Trim();
                    // This strips any quotes left at the edges, such as those of an unquoted value
                    // like A=x".
                    property = property.Trim(delimiterChars);

                    Log.Logger.Trace("Property with name \"{0}\" found - Value is: \"{1}\"", requestedProperty, property);
                }

            }
            catch (Exception ex)
            {
                Log.Logger.Error("Failed to get Property from String");
                Log.Logger.Error("{0}", ex.Message);
                return string.Empty;
            }

            return property;
        }


        /// <summary>
        /// Replaces character to save string to file.
        /// </summary>
        /// <param name="str">String to escape.</param>
        /// <returns>Returns the converted string.</returns>
        public static string EscapeSaveString(string str)
        {
            StringBuilder resultStr = new StringBuilder(str);

            if (!string.IsNullOrEmpty(str))
            {
                // "&" must be replaced first, otherwise the "&" in the entities added by the later
                // replacements would be escaped again.
                resultStr = resultStr.Replace("&", "&amp;");
                resultStr = resultStr.Replace("<", "&lt;");
                resultStr = resultStr.Replace(">", "&gt;");
                resultStr = resultStr.Replace(",", "&#45;");
                resultStr = resultStr.Replace("\r", "&#0d;");
                resultStr = resultStr.Replace("\n", "&#0a;");
            }

            return resultStr.ToString();
        }

        /// <summary>
        /// Unescapes SaveStrings which contain Xml-code escaped characters
        /// </summary>
        /// <param name="str">String to unescape.</param>
        /// <returns>Returns the unescaped string.</returns>
        public static string UnescapeSaveString(string str)
        {
            StringBuilder resultStr = new StringBuilder(str);

            if (!string.IsNullOrEmpty(str))
            {
                // The replacements run in the reverse order of EscapeSaveString, with "&amp;"
                // last, so a literal "&lt;" in the original text comes back unchanged.
                resultStr = resultStr.Replace("&#0a;", "\n");
                resultStr = resultStr.Replace("&#0d;", "\r");
                resultStr = resultStr.Replace("&#45;", ",");
                resultStr = resultStr.Replace("&gt;", ">");
                resultStr = resultStr.Replace("&lt;", "<");
                resultStr = resultStr.Replace("&amp;", "&");
            }

            return resultStr.ToString();
        }

        /// <summary>
        /// Appends a string to the stringbuilder. It is converted, so it can be safely stored to disk.
        /// </summary>
        /// <param name="save">StringBuilder to append the string to.</param>
        /// <param name="str">String to append.</param>
        public static void AppendSaveString(ref StringBuilder save, string str)
        {
            if (save == null)
                throw new ArgumentNullException("save", "save must not be null.");

            if (str == null) 
                str = string.Empty;

            // The angle brackets mark the field boundaries; escaping turns any "<" or ">" inside
            // str into entities, so the field cannot end early.
            save.Append("<");
            save.Append(EscapeSaveString(str));
            save.Append(">");
        }

        /// <summary>
        /// Appends two strings separated by a newline.
        /// </summary>
        /// <param name="message">String, to which the new message should be appended with a newline.</param>
        /// <param name="newMessage">String to concatenate to message.</param>
        public static void AppendWithNewline(ref string message, string newMessage)
        {
            // Throws NullReferenceException if message or newMessage is null, and newMessage is
            // only checked when message is not empty.
            if (message.Length == 0)
            {
                message = newMessage;
                return;
            }

            if (newMessage.Length != 0)
            {
                message = message.Insert(message.Length, Environment.NewLine);
                message = message.Insert(message.Length, newMessage);
            }
        }


        /// <summary>
        /// Converts the given string to a Unicode (UTF-16 little endian) byte array.
        /// </summary>
        /// <param name="characters">String to convert.</param>
        /// <returns>Converted byte array.</returns>
        public static byte[] ToUnicodeByteArray(string characters)
        {
            // The arguments are little endian, no byte order mark and throw on invalid data, so an
            // unpaired surrogate throws an exception.
            UnicodeEncoding encoding = new UnicodeEncoding(false, true, true);
            int byteCount = encoding.GetByteCount(characters);
            var toreturn = new byte[byteCount];

            toreturn = encoding.GetBytes(characters);

            return toreturn;
        }

        /// <summary>
        /// Converts the given byte array into a string.
        /// </summary>
        /// <param name="bytes">Byte array of Unicode (UTF-16 little endian) characters.</param>
        /// <param name="length">Number of bytes of the array to convert.</param>
        /// <returns>Converted string.</returns>
        public static string FromUnicodeByteArray(byte[] bytes, int length)
        {
            UnicodeEncoding encoding = new UnicodeEncoding(false, true, true);
            string resultString = encoding.GetString(bytes, 0, length);

            return resultString;
        }
    }
}
