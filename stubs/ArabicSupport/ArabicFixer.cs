// Stand-in for the ArabicSupport text shaper, which no package serves: it shapes Arabic text for a
// display that draws characters left to right, as the game's pre-shaped strings are stored. Each
// letter takes its final, initial or medial presentation form by its neighbours (an isolated
// letter stays as it is), lam-alef joins into one glyph, and the line is put in visual order.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Letter -> first presentation form (isolated); dual-joining letters have four forms,
        // right-joining ones two (isolated, final), the hamza one.
        static readonly Dictionary<char, int> Forms = new Dictionary<char, int>();
        static readonly Dictionary<char, int> Counts = new Dictionary<char, int>();

        static ArabicFixer()
        {
            string letters = "ءآأؤإئابةتثجحخدذرزسشصضطظعغفقكلمنهوىي";
            int[] counts = { 1, 2, 2, 2, 2, 4, 2, 4, 2, 4, 4, 4, 4, 4, 2, 2, 2, 2, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 2, 2, 4 };
            int form = 0xFE80;
            for (int i = 0; i < letters.Length; i++)
            {
                Forms[letters[i]] = form;
                Counts[letters[i]] = counts[i];
                form += counts[i];
            }
        }

        static bool IsTashkeel(char c)
        {
            return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
        }

        // Lam-alef ligatures, isolated form, for alef with madda, hamza above, hamza below, plain.
        static int LamAlef(char alef)
        {
            switch (alef)
            {
                case 'آ': return 0xFEF5;
                case 'أ': return 0xFEF7;
                case 'إ': return 0xFEF9;
                case 'ا': return 0xFEFB;
            }
            return 0;
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            string[] lines = str.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = FixLine(lines[i], showTashkeel, useHinduNumbers);
            return string.Join("\n", lines);
        }

        static string FixLine(string str, bool showTashkeel, bool useHinduNumbers)
        {
            List<char> text = new List<char>();
            foreach (char c in str)
            {
                if (showTashkeel || !IsTashkeel(c))
                    text.Add(useHinduNumbers && c >= '0' && c <= '9' ? (char)('٠' + (c - '0')) : c);
            }

            StringBuilder shaped = new StringBuilder();
            for (int i = 0; i < text.Count; i++)
            {
                char c = text[i];
                if (!Forms.ContainsKey(c))
                {
                    shaped.Append(c);
                    continue;
                }
                bool joinsBefore = i > 0 && Forms.ContainsKey(text[i - 1]) && Counts[text[i - 1]] == 4;
                if (c == 'ل' && i + 1 < text.Count && LamAlef(text[i + 1]) != 0)
                {
                    shaped.Append((char)(LamAlef(text[i + 1]) + (joinsBefore ? 1 : 0)));
                    i++;
                    continue;
                }
                bool joinsAfter = Counts[c] == 4 && i + 1 < text.Count && Forms.ContainsKey(text[i + 1]) && Counts[text[i + 1]] > 1;
                if (joinsBefore && joinsAfter)
                    shaped.Append((char)(Forms[c] + 3));
                else if (joinsAfter)
                    shaped.Append((char)(Forms[c] + 2));
                else if (joinsBefore && Counts[c] > 1)
                    shaped.Append((char)(Forms[c] + 1));
                else
                    shaped.Append(c);
            }

            // Visual order: the line is reversed, but runs of digits and Latin letters keep theirs.
            char[] chars = shaped.ToString().ToCharArray();
            System.Array.Reverse(chars);
            for (int i = 0; i < chars.Length; )
            {
                int j = i;
                while (j < chars.Length && IsLeftToRight(chars[j]))
                    j++;
                System.Array.Reverse(chars, i, j - i);
                i = j > i ? j : i + 1;
            }
            return new string(chars);
        }

        static bool IsLeftToRight(char c)
        {
            return (c >= '0' && c <= '9') || (c >= '٠' && c <= '٩') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }
    }
}
