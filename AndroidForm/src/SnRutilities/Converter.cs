/*
 * Turns Entry fields into an escaped query string for requests, and parses such key=value pairs
 * back into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AndroidForm.SnRutilities
{
    /// <summary>
    /// The server answers in the same key=value&amp;key=value form that the requests use, with
    /// escaped values.
    /// </summary>
    public static class Converter
    {
        public static string DictionaryToUriParameters(Dictionary<string, Entry> entries)
        {
            // A null Text becomes an empty value; a key "ad" whose text is "a b" gives "ad=a%20b".
            return string.Join("&", entries.Select(a => a.Key + "=" + Uri.EscapeDataString(a.Value.Text ?? "")));
        }

        public static Dictionary<string, string> AttrToDictionary(string attr)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(attr)) return attributes;
            foreach (string cift in attr.Trim().Split('&'))
            {
                int esittir = cift.IndexOf('=');
                // A pair with no '=' (-1) or with an empty key (0) is skipped.
                if (esittir < 1) continue;
                // The pair is split at its first '=', so "x=a=b" gives x mapped to "a=b". A
                // repeated key keeps its last value.
                attributes[cift.Substring(0, esittir)] = Uri.UnescapeDataString(cift.Substring(esittir + 1));
            }
            return attributes;
        }
    }
}
