using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace MiniCSharpInterpreter
{
    /// <summary>
    /// Lexical analyser of MiniC#. Token number i+1 is entry i of TokenNames followed by Keywords;
    /// end of input is one past the last of them. Errors are reported into the current compiler's
    /// error list at the start of the token, which is then marked erroneous, and scanning goes on.
    /// </summary>
    class MiniCSharpScanner
    {
        /// <summary>
        /// Names of the literal, identifier and punctuator tokens. The parser's table is generated
        /// from this list followed by keywords, in this order.
        /// </summary>
        private static readonly string[] tokenNames =
        {
            "IDENTIFIER", "INTLITERAL", "LONGLITERAL", "FLOATLITERAL", "CHARLITERAL", "STRINGLITERAL", "VERBATIM_STRINGLITERAL",
            ";", "{", "}", "[", "]", "(", ")", ".", ",", ":", "?", "=",
            "+", "-", "*", "/", "%", "&", "|", "^", "!", "~",
            "<", ">", "==", "!=", "<=", ">=",
            "&&", "||", "++", "--", "<<", ">>",
            "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "<<=", ">>="
        };

        /// <summary>
        /// Reserved words; an identifier spelled as one of them is scanned as that keyword.
        /// </summary>
        private static readonly string[] keywords =
        {
            "abstract", "as", "base", "bool", "break", "byte", "case", "char", "class", "const",
            "continue", "decimal", "default", "do", "double", "else", "enum", "float", "for", "foreach",
            "if", "in", "int", "is", "long", "namespace", "new", "object", "out", "override",
            "params", "private", "protected", "public", "readonly", "ref", "return", "short", "static", "string",
            "switch", "this", "using", "virtual", "true", "false", "null", "void", "while"
        };

        /// <summary>
        /// Name given to the end-of-input token, which has no entry in the name lists.
        /// </summary>
        private const string EOITokenName = "end of input";

        /// <summary>
        /// Token number of every keyword, by its spelling.
        /// </summary>
        private static readonly Dictionary<string, int> keywordNumbers;
        /// <summary>
        /// Token number of every punctuator and operator, by its spelling.
        /// </summary>
        private static readonly Dictionary<string, int> punctuatorNumbers;
        /// <summary>
        /// Length of the longest punctuator, where the longest-match search starts.
        /// </summary>
        private static readonly int maxPunctuatorLength;

        private static readonly int identifierNumber;
        private static readonly int intLiteralNumber;
        private static readonly int longLiteralNumber;
        private static readonly int floatLiteralNumber;
        private static readonly int charLiteralNumber;
        private static readonly int stringLiteralNumber;
        private static readonly int verbatimStringLiteralNumber;

        static MiniCSharpScanner()
        {
            keywordNumbers = new Dictionary<string, int>();
            for (int i = 0; i < keywords.Length; i++)
            {
                keywordNumbers[keywords[i]] = tokenNames.Length + i + 1;
            }

            // Every name that does not begin like an identifier is spelled as it appears in code.
            punctuatorNumbers = new Dictionary<string, int>();
            maxPunctuatorLength = 0;
            for (int i = 0; i < tokenNames.Length; i++)
            {
                if (!IsIdentifierStart(tokenNames[i][0]))
                {
                    punctuatorNumbers[tokenNames[i]] = i + 1;
                    maxPunctuatorLength = Math.Max(maxPunctuatorLength, tokenNames[i].Length);
                }
            }

            identifierNumber = Array.IndexOf(tokenNames, "IDENTIFIER") + 1;
            intLiteralNumber = Array.IndexOf(tokenNames, "INTLITERAL") + 1;
            longLiteralNumber = Array.IndexOf(tokenNames, "LONGLITERAL") + 1;
            floatLiteralNumber = Array.IndexOf(tokenNames, "FLOATLITERAL") + 1;
            charLiteralNumber = Array.IndexOf(tokenNames, "CHARLITERAL") + 1;
            stringLiteralNumber = Array.IndexOf(tokenNames, "STRINGLITERAL") + 1;
            verbatimStringLiteralNumber = Array.IndexOf(tokenNames, "VERBATIM_STRINGLITERAL") + 1;
        }

        public MiniCSharpScanner()
        {
            text = "";
            line = 1;
            column = 1;
        }

        /// <summary>
        /// The whole text of the current file.
        /// </summary>
        private string text;
        /// <summary>
        /// Index of the next character to read in text.
        /// </summary>
        private int index;
        private int line;
        private int column;
        /// <summary>
        /// Set when characters skipped before the next token were in error, so that token is
        /// marked erroneous.
        /// </summary>
        private bool erroneous;

        private TextReader input;
        /// <summary>
        /// The source to scan. Setting it reads the whole text and starts at line 1, column 1.
        /// </summary>
        public TextReader Input
        {
            get
            {
                return input;
            }
            set
            {
                input = value;
                text = (value != null) ? value.ReadToEnd() : "";
                index = 0;
                line = 1;
                column = 1;
                erroneous = false;
            }
        }

        /// <summary>
        /// Line of the next character to read.
        /// </summary>
        public int Line
        {
            get
            {
                return line;
            }
        }

        /// <summary>
        /// Column of the next character to read.
        /// </summary>
        public int Column
        {
            get
            {
                return column;
            }
        }

        public int EOITokenNumber
        {
            get
            {
                return tokenNames.Length + keywords.Length + 1;
            }
        }

        public string[] TokenNames
        {
            get
            {
                return tokenNames;
            }
        }

        public string[] Keywords
        {
            get
            {
                return keywords;
            }
        }

        /// <summary>
        /// Returns the next token; at the end of the input, and on every call after it, the
        /// end-of-input token. An unexpected character is reported and skipped.
        /// </summary>
        public Token GetToken()
        {
            while (true)
            {
                SkipWhiteSpaceAndComments();
                Position start = CurrentPosition;
                if (index >= text.Length)
                {
                    return MakeToken(EOITokenNumber, EOITokenName, null, start);
                }

                char c = text[index];
                if (IsIdentifierStart(c))
                {
                    return ScanIdentifierOrKeyword(start, false);
                }
                if (IsDigit(c) || (c == '.' && IsDigit(Peek(1))))
                {
                    return ScanNumber(start);
                }
                if (c == '\'')
                {
                    return ScanCharacter(start);
                }
                if (c == '"')
                {
                    return ScanString(start);
                }
                if (c == '@')
                {
                    if (Peek(1) == '"')
                    {
                        return ScanVerbatimString(start);
                    }
                    Advance();
                    if (IsIdentifierStart(Peek(0)))
                    {
                        // A verbatim identifier: @class is the identifier "class".
                        return ScanIdentifierOrKeyword(start, true);
                    }
                    AddError(start, CompilerErrorCode.StringExpectedAfterVerbatimSpecifier);
                    continue;
                }

                for (int length = Math.Min(maxPunctuatorLength, text.Length - index); length > 0; length--)
                {
                    int number;
                    string spelling = text.Substring(index, length);
                    if (punctuatorNumbers.TryGetValue(spelling, out number))
                    {
                        Advance(length);
                        return MakeToken(number, spelling, null, start);
                    }
                }

                AddError(start, CompilerErrorCode.UnexpectedCharacter, c);
                Advance();
            }
        }

        private Position CurrentPosition
        {
            get
            {
                return new Position(line, column);
            }
        }

        /// <summary>
        /// The character offset places ahead of the next one, or -1 past the end of the text.
        /// </summary>
        private int Peek(int offset)
        {
            int i = index + offset;
            return (i < text.Length) ? text[i] : -1;
        }

        /// <summary>
        /// Moves past count characters, counting lines for \n, \r\n and \r.
        /// </summary>
        private void Advance(int count = 1)
        {
            for (int k = 0; k < count && index < text.Length; k++)
            {
                char c = text[index++];
                if (c == '\n' || (c == '\r' && Peek(0) != '\n'))
                {
                    line++;
                    column = 1;
                }
                else if (c != '\r')
                {
                    column++;
                }
            }
        }

        /// <summary>
        /// Creates a token that ends at the current position and carries the pending error mark.
        /// </summary>
        private Token MakeToken(int number, string name, object value, Position start)
        {
            Token token = new Token(number, name, value, start, CurrentPosition, erroneous);
            erroneous = false;
            return token;
        }

        /// <summary>
        /// Reports a scanner error; the token being scanned becomes erroneous.
        /// </summary>
        private void AddError(Position position, CompilerErrorCode code, params object[] args)
        {
            erroneous = true;
            if (MiniCSharpCompiler.CurrentCompiler != null)
            {
                MiniCSharpCompiler.CurrentCompiler.ErrorList.Add(position, code, args);
            }
        }

        private void SkipWhiteSpaceAndComments()
        {
            while (index < text.Length)
            {
                char c = text[index];
                if (char.IsWhiteSpace(c))
                {
                    Advance();
                }
                else if (c == '/' && Peek(1) == '/')
                {
                    while (index < text.Length && !IsNewLine(text[index]))
                    {
                        Advance();
                    }
                }
                else if (c == '/' && Peek(1) == '*')
                {
                    // A comment left open runs to the end of the input.
                    Advance(2);
                    while (index < text.Length && !(text[index] == '*' && Peek(1) == '/'))
                    {
                        Advance();
                    }
                    Advance(2);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// A verbatim identifier (after @) is never a keyword.
        /// </summary>
        private Token ScanIdentifierOrKeyword(Position start, bool verbatim)
        {
            int begin = index;
            while (index < text.Length && IsIdentifierPart(text[index]))
            {
                Advance();
            }
            string name = text.Substring(begin, index - begin);

            int number;
            if (!verbatim && keywordNumbers.TryGetValue(name, out number))
            {
                return MakeToken(number, name, null, start);
            }
            return MakeToken(identifierNumber, tokenNames[identifierNumber - 1], name, start);
        }

        /// <summary>
        /// Scans an integer (decimal or hexadecimal, optional L suffix) or a real literal (with a
        /// fraction, an exponent or an f, d or m suffix).
        /// </summary>
        private Token ScanNumber(Position start)
        {
            int begin = index;
            bool hexadecimal = false;
            bool real = false;
            bool invalid = false;

            if (text[index] == '0' && (Peek(1) == 'x' || Peek(1) == 'X'))
            {
                hexadecimal = true;
                Advance(2);
                begin = index;
                while (index < text.Length && IsHexDigit(text[index]))
                {
                    Advance();
                }
                invalid = (index == begin);
            }
            else
            {
                while (index < text.Length && IsDigit(text[index]))
                {
                    Advance();
                }
                if (Peek(0) == '.' && IsDigit(Peek(1)))
                {
                    real = true;
                    Advance();
                    while (index < text.Length && IsDigit(text[index]))
                    {
                        Advance();
                    }
                }
                if (Peek(0) == 'e' || Peek(0) == 'E')
                {
                    int signLength = (Peek(1) == '+' || Peek(1) == '-') ? 1 : 0;
                    if (IsDigit(Peek(1 + signLength)))
                    {
                        real = true;
                        Advance(1 + signLength);
                        while (index < text.Length && IsDigit(text[index]))
                        {
                            Advance();
                        }
                    }
                }
            }
            string digits = text.Substring(begin, index - begin);

            // The suffix decides the type; a real literal without one is a double.
            char suffix = char.ToLowerInvariant((char)Math.Max(Peek(0), 0));
            bool isLong = false;
            string realType = real ? "double" : null;
            if (suffix == 'l' && !real)
            {
                isLong = true;
                Advance();
            }
            else if (!hexadecimal && (suffix == 'f' || suffix == 'd' || suffix == 'm'))
            {
                realType = (suffix == 'f') ? "float" : (suffix == 'd') ? "double" : "decimal";
                Advance();
            }

            // Letters or digits run on after the literal (as in 12abc or 1.5L) make it invalid.
            if (index < text.Length && IsIdentifierPart(text[index]))
            {
                invalid = true;
                while (index < text.Length && IsIdentifierPart(text[index]))
                {
                    Advance();
                }
            }
            if (invalid)
            {
                AddError(start, CompilerErrorCode.InvalidNumber);
            }

            if (realType != null)
            {
                return ScanRealValue(start, digits, realType, invalid);
            }

            ulong value = 0;
            if (!invalid)
            {
                NumberStyles style = hexadecimal ? NumberStyles.AllowHexSpecifier : NumberStyles.None;
                if (!ulong.TryParse(digits, style, CultureInfo.InvariantCulture, out value) || value > long.MaxValue)
                {
                    AddError(start, CompilerErrorCode.IntegerConstantTooLong);
                    value = 0;
                }
            }
            if (!isLong && value <= int.MaxValue)
            {
                return MakeToken(intLiteralNumber, tokenNames[intLiteralNumber - 1], (int)value, start);
            }
            return MakeToken(longLiteralNumber, tokenNames[longLiteralNumber - 1], (long)value, start);
        }

        /// <summary>
        /// Converts the digits of a real literal to a float, double or decimal value.
        /// </summary>
        private Token ScanRealValue(Position start, string digits, string realType, bool invalid)
        {
            object value;
            bool outOfRange = false;
            if (realType == "float")
            {
                float f;
                outOfRange = !float.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out f)
                    || float.IsInfinity(f);
                value = outOfRange ? 0f : f;
            }
            else if (realType == "double")
            {
                double d;
                outOfRange = !double.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    || double.IsInfinity(d);
                value = outOfRange ? 0d : d;
            }
            else
            {
                decimal m;
                outOfRange = !decimal.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out m);
                value = outOfRange ? 0m : m;
            }
            if (outOfRange && !invalid)
            {
                AddError(start, CompilerErrorCode.FloatingPointConstantOutsideRange, realType);
            }
            return MakeToken(floatLiteralNumber, tokenNames[floatLiteralNumber - 1], value, start);
        }

        private Token ScanCharacter(Position start)
        {
            Advance();
            StringBuilder value = new StringBuilder();
            while (index < text.Length && text[index] != '\'' && !IsNewLine(text[index]))
            {
                ScanStringCharacter(start, value);
            }

            if (Peek(0) != '\'')
            {
                AddError(start, CompilerErrorCode.NewLineInCostant);
            }
            else
            {
                Advance();
                if (value.Length == 0)
                {
                    AddError(start, CompilerErrorCode.EmptyCharacterLiteral);
                }
                else if (value.Length > 1)
                {
                    AddError(start, CompilerErrorCode.TooManyCharactersInCharacterLiteral);
                }
            }
            char c = (value.Length > 0) ? value[0] : '\0';
            return MakeToken(charLiteralNumber, tokenNames[charLiteralNumber - 1], c, start);
        }

        /// <summary>
        /// Scans a regular string literal; one left open ends at the end of its line.
        /// </summary>
        private Token ScanString(Position start)
        {
            Advance();
            StringBuilder value = new StringBuilder();
            while (index < text.Length && text[index] != '"' && !IsNewLine(text[index]))
            {
                ScanStringCharacter(start, value);
            }

            if (Peek(0) == '"')
            {
                Advance();
            }
            else
            {
                AddError(start, CompilerErrorCode.NewLineInCostant);
            }
            return MakeToken(stringLiteralNumber, tokenNames[stringLiteralNumber - 1], value.ToString(), start);
        }

        /// <summary>
        /// Scans @"…": no escapes, "" stands for a quote, and the literal may span lines.
        /// </summary>
        private Token ScanVerbatimString(Position start)
        {
            Advance(2);
            StringBuilder value = new StringBuilder();
            while (true)
            {
                if (index >= text.Length)
                {
                    AddError(start, CompilerErrorCode.NewLineInCostant);
                    break;
                }
                char c = text[index];
                if (c == '"')
                {
                    Advance();
                    if (Peek(0) != '"')
                    {
                        break;
                    }
                }
                value.Append(c);
                Advance();
            }
            return MakeToken(verbatimStringLiteralNumber, tokenNames[verbatimStringLiteralNumber - 1], value.ToString(), start);
        }

        /// <summary>
        /// Appends the next character of a character or string literal, decoding an escape
        /// sequence.
        /// </summary>
        private void ScanStringCharacter(Position start, StringBuilder value)
        {
            char c = text[index];
            Advance();
            if (c != '\\')
            {
                value.Append(c);
                return;
            }

            int next = Peek(0);
            switch (next)
            {
                case '\'': case '"': case '\\':
                    value.Append((char)next);
                    Advance();
                    return;
                case '0': value.Append('\0'); Advance(); return;
                case 'a': value.Append('\a'); Advance(); return;
                case 'b': value.Append('\b'); Advance(); return;
                case 'f': value.Append('\f'); Advance(); return;
                case 'n': value.Append('\n'); Advance(); return;
                case 'r': value.Append('\r'); Advance(); return;
                case 't': value.Append('\t'); Advance(); return;
                case 'v': value.Append('\v'); Advance(); return;
                case 'u':
                case 'x':
                    // \u takes exactly four hexadecimal digits, \x one to four.
                    int count = 0;
                    while (count < 4 && IsHexDigit(Peek(1 + count)))
                    {
                        count++;
                    }
                    if (count == 0 || (next == 'u' && count < 4))
                    {
                        break;
                    }
                    value.Append((char)int.Parse(text.Substring(index + 1, count), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
                    Advance(1 + count);
                    return;
            }

            AddError(start, CompilerErrorCode.UnrecognizedEscapeSequence);
            if (next != -1 && !IsNewLine((char)next))
            {
                value.Append((char)next);
                Advance();
            }
        }

        private static bool IsNewLine(char c)
        {
            return c == '\n' || c == '\r';
        }

        private static bool IsDigit(int c)
        {
            return c >= '0' && c <= '9';
        }

        private static bool IsHexDigit(int c)
        {
            return IsDigit(c) || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
        }

        private static bool IsIdentifierStart(int c)
        {
            return c == '_' || (c >= 0 && char.IsLetter((char)c));
        }

        private static bool IsIdentifierPart(char c)
        {
            return c == '_' || char.IsLetterOrDigit(c);
        }
    }
}
