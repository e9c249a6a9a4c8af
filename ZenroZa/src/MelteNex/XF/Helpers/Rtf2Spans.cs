using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MelteNex.XF.ViewModels.Management;
using Xamarin.Forms;

namespace MelteNex.XF.Helpers
{
    /// <summary>
    /// Splits RTF text into runs of one colour; \cfN and \cbN pick entry N of the 16-colour palette
    /// (1-based as in an RTF colour table, 0 is the default colour).
    /// </summary>
    public class Rtf2Spans
    {
        public List<Span> Spans { get; } = new List<Span>();

        public void Parse(RtfText rtf)
        {
            Spans.Clear();
            if (rtf?.Text == null)
                return;

            var text = rtf.Text;
            var run = new StringBuilder();
            var fore = rtf.TextColor;
            var back = rtf.BackgroundColor;
            var skipped = new Stack<bool>();
            var skip = false;
            var unicodeSkip = 0;

            void Flush()
            {
                if (run.Length > 0)
                    Spans.Add(new Span { Text = run.ToString(), ForegroundColor = fore, BackgroundColor = back });
                run.Clear();
            }

            Color Pick(int index, Color fallback) => index > 0 && rtf.AllColors != null && index <= rtf.AllColors.Length ? rtf.AllColors[index - 1] : fallback;

            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '{')
                {
                    skipped.Push(skip);
                    if (i + 2 < text.Length && text[i + 1] == '\\' && text[i + 2] == '*')
                        skip = true;
                }
                else if (c == '}')
                {
                    skip = skipped.Count > 0 && skipped.Pop();
                }
                else if (c == '\\' && i + 1 < text.Length)
                {
                    var next = text[i + 1];
                    if (next == '\\' || next == '{' || next == '}')
                    {
                        if (!skip)
                            run.Append(next);
                        i++;
                    }
                    else if (next == '\'' && i + 3 < text.Length)
                    {
                        if (unicodeSkip > 0)
                            unicodeSkip--;
                        else if (!skip)
                            run.Append((char)int.Parse(text.Substring(i + 2, 2), NumberStyles.HexNumber));
                        i += 3;
                    }
                    else if (char.IsLetter(next))
                    {
                        var start = ++i;
                        while (i < text.Length && char.IsLetter(text[i]))
                            i++;
                        var word = text.Substring(start, i - start);
                        var numStart = i;
                        if (i < text.Length && (text[i] == '-' || char.IsDigit(text[i])))
                            i++;
                        while (i < text.Length && char.IsDigit(text[i]))
                            i++;
                        int.TryParse(text.Substring(numStart, i - numStart), out var number);
                        if (i >= text.Length || text[i] != ' ')
                            i--;

                        switch (word)
                        {
                            case "fonttbl":
                            case "colortbl":
                            case "stylesheet":
                            case "info":
                                skip = true;
                                break;
                            case "par":
                            case "line":
                                if (!skip)
                                    run.Append('\n');
                                break;
                            case "tab":
                                if (!skip)
                                    run.Append('\t');
                                break;
                            case "cf":
                                Flush();
                                fore = Pick(number, rtf.TextColor);
                                break;
                            case "cb":
                            case "highlight":
                                Flush();
                                back = Pick(number, rtf.BackgroundColor);
                                break;
                            case "u":
                                if (!skip)
                                    run.Append((char)(number < 0 ? number + 65536 : number));
                                unicodeSkip = 1;
                                break;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
                else if (c != '\r' && c != '\n' && !skip)
                {
                    if (unicodeSkip > 0)
                        unicodeSkip--;
                    else
                        run.Append(c);
                }
            }

            Flush();
        }

        public override string ToString()
        {
            return string.Concat(Spans.Select(s => s.Text));
        }
    }
}
