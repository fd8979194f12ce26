/*
 * Turns FlowScript text into a token list that always ends with one End token, skipping whitespace
 * and comments. Each token keeps the index where it starts, so errors can report a position.
 * Numbers are parsed to decimal with the invariant culture, and quoted strings are unescaped.
 * Identifiers include keywords, which Token.IsKeyword tells apart without case. Any other
 * character must start an entry of the symbol table, or a FlowScriptException is thrown.
 * FindClosingBrace works on raw text instead of tokens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal enum TokenKind
    {
        Number,
        String,
        Identifier,
        Symbol,
        End
    }

    internal sealed class Token
    {
        /// <summary>
        /// Number is set only for Number tokens; every other kind keeps 0.
        /// </summary>
        public Token(TokenKind kind, string text, int position, decimal number = 0)
        {
            Kind = kind;
            Text = text;
            Position = position;
            Number = number;
        }

        public TokenKind Kind { get; }
        public string Text { get; }
        public int Position { get; }
        public decimal Number { get; }

        /// <summary>
        /// Symbols are compared by exact ordinal text, unlike keywords.
        /// </summary>
        public bool Is(string symbol) => Kind == TokenKind.Symbol && Text == symbol;

        /// <summary>Keywords are identifiers compared without case.</summary>
        public bool IsKeyword(string keyword) => Kind == TokenKind.Identifier && string.Equals(Text, keyword, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The text is quoted so that error messages can show a token plainly.
        /// </summary>
        public override string ToString() => Kind == TokenKind.End ? "end of script" : "'" + Text + "'";
    }

    /// <summary>Splits FlowScript text into tokens. Comments are // to the end of the line and /* ... */.</summary>
    internal static class Lexer
    {
        /// <summary>
        /// Tokenize takes the first entry that matches, so the two-character symbols come first.
        /// Listed later, "&lt;=" would be read as "&lt;" then "=".
        /// </summary>
        private static readonly string[] Symbols =
        {
            "==", "!=", "<>", "<=", ">=", "&&", "||", "=>",
            "(", ")", "[", "]", "{", "}", ",", ":", ";", ".", "+", "-", "*", "/", "%", "&", "=", "<", ">", "!", "$"
        };

        public static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            var i = 0;
            while (true)
            {
                i = SkipSpaceAndComments(text, i);
                if (i >= text.Length)
                {
                    // Even empty or all-comment text yields this End token, at index text.Length.
                    tokens.Add(new Token(TokenKind.End, string.Empty, text.Length));
                    return tokens;
                }
                var c = text[i];
                var start = i;
                // A number is digits with an optional fraction, taken only when a digit follows
                // the dot. So "1." gives Number 1 then Symbol ".", and "-3" gives Symbol "-" then
                // Number 3.
                if (char.IsDigit(c))
                {
                    while (i < text.Length && char.IsDigit(text[i]))
                    {
                        i++;
                    }
                    if (i + 1 < text.Length && text[i] == '.' && char.IsDigit(text[i + 1]))
                    {
                        i++;
                        while (i < text.Length && char.IsDigit(text[i]))
                        {
                            i++;
                        }
                    }
                    var number = text.Substring(start, i - start);
                    tokens.Add(new Token(TokenKind.Number, number, start, decimal.Parse(number, CultureInfo.InvariantCulture)));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    // Letters, digits and underscores continue an identifier, so "x_2" is one
                    // token. Keywords are not separated from names here.
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
                    {
                        i++;
                    }
                    tokens.Add(new Token(TokenKind.Identifier, text.Substring(start, i - start), start));
                }
                else if (c == '"' || c == '\'')
                {
                    // ReadString moves i past the closing quote; the token text has no quotes and
                    // its position is the opening quote.
                    tokens.Add(new Token(TokenKind.String, ReadString(text, ref i), start));
                }
                else
                {
                    string symbol = null;
                    foreach (var s in Symbols)
                    {
                        // When fewer characters remain than the symbol's length, CompareOrdinal
                        // compares the shorter text and reports no match.
                        if (string.CompareOrdinal(text, i, s, 0, s.Length) == 0)
                        {
                            symbol = s;
                            break;
                        }
                    }
                    if (symbol == null)
                    {
                        throw new FlowScriptException("Unexpected character '" + c + "'", i);
                    }
                    i += symbol.Length;
                    tokens.Add(new Token(TokenKind.Symbol, symbol, start));
                }
            }
        }

        private static int SkipSpaceAndComments(string text, int i)
        {
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                }
                else if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '/')
                {
                    // The newline that ends a line comment is left in place and skipped as
                    // whitespace on the next pass.
                    while (i < text.Length && text[i] != '\n')
                    {
                        i++;
                    }
                }
                else if (text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    var end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (end < 0)
                    {
                        throw new FlowScriptException("Comment is not closed", i);
                    }
                    i = end + 2;
                }
                else
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>Reads a quoted string; a backslash escapes the next character (\n, \t, \r, or the character itself).</summary>
        private static string ReadString(string text, ref int i)
        {
            // Either quote opens a string, and the other quote appears in it literally. For
            // example, 'a\'b' gives a'b and \q gives q. A backslash as the last character is kept
            // literally, and the string then fails as not closed.
            var quote = text[i];
            var start = i;
            var sb = new StringBuilder();
            i++;
            while (i < text.Length && text[i] != quote)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    switch (text[i])
                    {
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        default: sb.Append(text[i]); break;
                    }
                }
                else
                {
                    sb.Append(text[i]);
                }
                i++;
            }
            // The loop ran out of text without finding the closing quote, so the error points at
            // the opening quote.
            if (i >= text.Length)
            {
                throw new FlowScriptException("Text is not closed with " + quote, start);
            }
            i++;
            return sb.ToString();
        }

        /// <summary>
        /// The index of the '}' that closes the '{' at <paramref name="open"/>, skipping nested
        /// brackets and quoted strings; -1 when there is none.
        /// </summary>
        public static int FindClosingBrace(string text, int open)
        {
            // One depth counts all three bracket kinds, and kinds need not match. For "{a(b)}"
            // with open 0, depth goes 1, 2, 1, 0 and 5 is returned. When the outermost bracket is
            // closed by ")" or "]", the result is -1.
            var depth = 0;
            for (var i = open; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '"' || c == '\'')
                {
                    var end = i + 1;
                    while (end < text.Length && text[end] != c)
                    {
                        // A backslash skips the escaped character, which may move end past the
                        // text; the next check catches that.
                        end += text[end] == '\\' ? 2 : 1;
                    }
                    if (end >= text.Length)
                    {
                        return -1;
                    }
                    // The loop's increment then steps past the closing quote.
                    i = end;
                }
                else if (c == '{' || c == '(' || c == '[')
                {
                    depth++;
                }
                else if (c == '}' || c == ')' || c == ']')
                {
                    depth--;
                    if (depth == 0)
                    {
                        return c == '}' ? i : -1;
                    }
                }
            }
            return -1;
        }
    }
}
