// A working replacement of the ArabicSupport plug-in's ArabicFixer: Arabic letters take their joined
// presentation forms and the line is reversed, for Unity's Text, which draws left to right.
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // How many forms each letter from U+0621 to U+064A has in Presentation Forms-B, from U+FE80 on:
        // 1 the hamza, 2 a letter that joins only to the one before it, 4 one that joins on both sides.
        const string Forms = "12222424244444222244444444" + "000000" + "4444444224";
        const string Alefs = "\u0622\u0623\u0625\u0627";

        static int Count(char c) => c >= '\u0621' && c <= '\u064A' ? Forms[c - 0x621] - '0' : 0;

        static char Form(char letter, int form)
        {
            int code = 0xFE80;
            for (char c = '\u0621'; c < letter; c++) code += Count(c);
            return (char)(code + form);
        }

        public static string Fix(string text)
        {
            if (!text.Any(c => Count(c) > 0)) return text;
            return string.Join("\n", text.Split('\n').Select(FixLine));
        }

        static string FixLine(string line)
        {
            var shaped = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                int n = Count(line[i]);
                if (n == 0) { shaped.Append(line[i]); continue; }
                bool before = n > 1 && i > 0 && Count(line[i - 1]) == 4;
                int alef = line[i] == '\u0644' && i + 1 < line.Length ? Alefs.IndexOf(line[i + 1]) : -1;
                if (alef >= 0)
                {
                    // Lam and alef become one ligature, isolated or final.
                    shaped.Append((char)(0xFEF5 + 2 * alef + (before ? 1 : 0)));
                    i++;
                    continue;
                }
                bool after = n == 4 && i + 1 < line.Length && Count(line[i + 1]) > 1;
                // Isolated 0, final 1, initial 2, medial 3.
                shaped.Append(Form(line[i], before ? (after ? 3 : 1) : (after ? 2 : 0)));
            }
            // Reversed for a left-to-right renderer; runs of digits and Latin letters keep their order.
            var parts = Regex.Matches(shaped.ToString(), "[0-9A-Za-z]+|.", RegexOptions.Singleline).Select(m => m.Value).Reverse();
            return string.Concat(parts);
        }
    }
}
