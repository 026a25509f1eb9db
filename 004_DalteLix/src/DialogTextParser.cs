using System.Text;

namespace fwp.localizator
{
    /// <summary>
    /// Turns a text of the sheets into the text shown: the escapes "\n" and "\t" become a line
    /// break and a tab, "\\" a backslash.
    /// </summary>
    public static class DialogTextParser
    {
        public static string parseLine(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return string.Empty;
            }
            if (line.IndexOf('\\') < 0)
            {
                return line;
            }
            var sb = new StringBuilder(line.Length);
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c != '\\' || i + 1 >= line.Length)
                {
                    sb.Append(c);
                    continue;
                }
                char next = line[i + 1];
                switch (next)
                {
                    case 'n': sb.Append('\n'); i++; break;
                    case 't': sb.Append('\t'); i++; break;
                    case '\\': sb.Append('\\'); i++; break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }
}
