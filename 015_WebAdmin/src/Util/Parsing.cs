/*
 * Splits a key/value string, by default a connection string, into a dictionary. Keys are
 * lowercased invariantly, and a later duplicate key overwrites an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WebAdmin.Util
{
    public class Parsing
    {
        public static Dictionary<string, string> ParseConnectionString(string s)
        {
            return ParseConnectionString(s, ';', '=');
        }

        public static Dictionary<string, string> ParseConnectionString(string s, char sep1, char sep2)
        {
            var kvpairs = new Dictionary<string, string>();
            // Example with the defaults: "Server=db1; Database=Main" gives server to db1 and
            // database to Main. Each value runs up to the next sep1 and may keep trailing spaces.
            var pattern = @"(?:\s*(\S*)\s*" + sep2.ToString() + @"\s*([^" + sep1.ToString() + @"]+)\s*;?)";
            var regex = new Regex(pattern);

            for (var match = regex.Match(s); match.Success; match = match.NextMatch())
            {
                var key = match.Groups[1].Value.ToLowerInvariant();
                var value = match.Groups[2].Value;
                kvpairs[key] = value;
            }
            return kvpairs;
        }
    }
}
