/*
 * Builds small JSON strings by hand from string lists and string dictionaries, and escapes URL
 * parameters.
 */
using System.Collections.Generic;
using System.Text;

namespace Branevia.SuperstarSoccer.Platform
{
    public class PlatformUtil
    {
        public static string ListToJSON(List<string> p_list)
        {
            var b = new StringBuilder();
            b.Append("[");
            for (var i = 0; i < p_list.Count; i++)
            {
                // A comma goes before every item but the first, so a list of "a" and "b" gives
                // ["a","b"].
                if (i > 0)
                    b.Append(",");

                // Each item is written between quotes exactly as given.
                b.Append('"');
                b.Append(p_list[i]);
                b.Append('"');
            }

            b.Append("]");
            return b.ToString();
        }

        public static string DictionaryToJSON(Dictionary<string, string> p_dictionary)
        {
            var b = new StringBuilder();

            b.Append("{");

            // True only before the first key, so commas land between pairs and never before the
            // first one.
            var separate = true;

            foreach (string key in p_dictionary.Keys)
            {
                if (!separate)
                    b.Append(",");
                else
                    separate = false;

                b.Append('"').Append(key).Append('"').Append(':');

                var value = p_dictionary[key];

                b.Append('"').Append(value).Append('"');
            }

            b.Append("}");

            return b.ToString();
        }

        public static string EscapeParam(string p_param)
        {
            // Relies on the framework's EscapeUriString for the escaping rules.
            return System.Uri.EscapeUriString(p_param);
        }
    }
}
