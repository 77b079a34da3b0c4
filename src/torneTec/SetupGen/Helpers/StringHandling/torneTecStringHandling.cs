using System;
using System.Linq;
using System.Text;

namespace torneTec.SetupGen.Helpers.StringHandling
{
    /// <summary>
    /// This static class contains some usefull string operations.
    /// </summary>
    public static class torneTecStringHandling
    {

        /// <summary>
        /// This function replaces all occurences of a specific string with another specified string
        /// case insensitive.
        /// </summary>
        /// <param name="str">The source string.</param>
        /// <param name="oldValue">The string beeing replaced.</param>
        /// <param name="newValue">The string to be used.</param>
        /// <param name="comparison">The desired comparison option.</param>
        /// <returns>The string with the replaced parts.</returns>
        public static string ReplaceStringEx(string str, string oldValue, string newValue, StringComparison comparison)
        {
            StringBuilder sb = new StringBuilder();

            int previousIndex = 0;
            // An empty oldValue matches at every index and the loop never ends, and a null str or
            // oldValue throws.
            int index = str.IndexOf(oldValue, comparison);
            while (index != -1)
            {
                sb.Append(str.Substring(previousIndex, index - previousIndex));
                sb.Append(newValue);
                index += oldValue.Length;

                previousIndex = index;
                // The search continues after the replaced text, so a match is never reused:
                // replacing "aa" in "aaa" gives one replacement.
                index = str.IndexOf(oldValue, index, comparison);
            }

            sb.Append(str.Substring(previousIndex));

            return sb.ToString();
        }



    }
}
