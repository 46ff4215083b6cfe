/*
 * Splits text into lowercase words on single spaces, trims each piece and drops empty ones, so "
 * A  b " gives ["a", "b"].
 */
using System.Collections.Generic;
using System.Linq;

namespace CadExporter
{
    class Utils
    {
        public static List<string> Tokenize(string text)
        {
            return text
                .ToLower()
                .Split(" ".ToCharArray())
                .Select(x => x.Trim())
                .Where(x => x.Length > 0)
                .ToList();
        }
    }
}
