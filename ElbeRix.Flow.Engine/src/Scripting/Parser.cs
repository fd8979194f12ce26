/*
 * Parses FlowScript by recursive descent over the tokens from Lexer. Each precedence level is a
 * method that calls the next tighter level and loops over its own operators, so binary operators
 * associate to the left, while not, unary - and unary * recurse into themselves. The only state is
 * the token list and a cursor; Next never moves the cursor past the End token. Keyword checks
 * ignore case and keywords cannot be used as names, but map and as are recognised only by context.
 * ParseExpression requires all input to be consumed; ParseProgram reads statements until End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Reads FlowScript. Expressions, from loosest to tightest: or (||), and (&amp;&amp;), not (!),
    /// comparison (= == != &lt;&gt; &lt; &lt;= &gt; &gt;=), &amp; (joins texts, or records and tables into a table),
    /// + -, * / %, unary - and * (a record as a one-row table), then field access (a.b), calls f(x),
    /// literals (numbers, "text", 'text', true, false), records [name: value, ...], table(A, B) and (...).
    /// map rows as [field: value, ...] makes a table with one row per row of rows (its fields are variables inside).
    /// Programs are statements: let x = e; x = e; return e; if (c) {...} else {...}; e;
    /// </summary>
    internal sealed class Parser
    {
        /// <summary>
        /// Words in this set are rejected as names. "map" and "as" are not in it, so they stay
        /// usable as variable and function names.
        /// </summary>
        internal static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "let", "return", "if", "else", "and", "or", "not", "true", "false", "table"
        };

        private readonly List<Token> tokens;
        /// <summary>
        /// The cursor into tokens, moved forward only by Next, Accept, AcceptKeyword, Name and the
        /// literal cases in Primary.
        /// </summary>
        private int index;

        private Parser(string text)
        {
            tokens = Lexer.Tokenize(text ?? string.Empty);
        }

        private Token Current => tokens[index];

        public static Expr ParseExpression(string text)
        {
            var parser = new Parser(text);
            // A text with no tokens is rejected at position 0 before any parsing starts.
            if (parser.Current.Kind == TokenKind.End)
            {
                throw new FlowScriptException("The expression is empty", 0);
            }
            var expr = parser.Expression();
            // Rejects trailing tokens, so "1 2" fails at the "2".
            parser.Expect(TokenKind.End);
            return expr;
        }

        /// <summary>
        /// An empty program yields an empty block, not an error.
        /// </summary>
        public static BlockStatement ParseProgram(string text)
        {
            var parser = new Parser(text);
            var statements = new List<Statement>();
            while (parser.Current.Kind != TokenKind.End)
            {
                statements.Add(parser.Statement());
            }
            return new BlockStatement(statements, 0);
        }

        private Token Next()
        {
            var token = Current;
            if (token.Kind != TokenKind.End)
            {
                index++;
            }
            return token;
        }

        private bool Accept(string symbol)
        {
            if (Current.Is(symbol))
            {
                index++;
                return true;
            }
            return false;
        }

        private bool AcceptKeyword(string keyword)
        {
            if (Current.IsKeyword(keyword))
            {
                index++;
                return true;
            }
            return false;
        }

        private void Expect(string symbol)
        {
            if (!Accept(symbol))
            {
                throw new FlowScriptException("Expected '" + symbol + "' but found " + Current, Current.Position);
            }
        }

        private void Expect(TokenKind kind)
        {
            if (Current.Kind != kind)
            {
                // When End is expected, the message reports the leftover token rather than naming
                // the kind expected.
                throw new FlowScriptException(kind == TokenKind.End ? "Unexpected " + Current : "Expected " + kind.ToString().ToLowerInvariant() + " but found " + Current, Current.Position);
            }
        }

        private string Name()
        {
            var token = Current;
            // The keyword check uses OrdinalIgnoreCase, so "Let" and "TRUE" are rejected as names
            // too.
            if (token.Kind != TokenKind.Identifier || Keywords.Contains(token.Text))
            {
                throw new FlowScriptException("Expected a name but found " + token, token.Position);
            }
            index++;
            return token.Text;
        }

        private Statement Statement()
        {
            var start = Current.Position;
            // A braced block nests statements. If the text ends before '}', the error points at
            // the opening brace.
            if (Accept("{"))
            {
                var statements = new List<Statement>();
                while (!Accept("}"))
                {
                    if (Current.Kind == TokenKind.End)
                    {
                        throw new FlowScriptException("Block is not closed with '}'", start);
                    }
                    statements.Add(Statement());
                }
                return new BlockStatement(statements, start);
            }
            if (AcceptKeyword("let"))
            {
                var name = Name();
                Expect("=");
                var value = Expression();
                Expect(";");
                return new AssignStatement(name, value, start);
            }
            if (AcceptKeyword("return"))
            {
                var value = Expression();
                Expect(";");
                return new ReturnStatement(value, start);
            }
            if (AcceptKeyword("if"))
            {
                Expect("(");
                var condition = Expression();
                Expect(")");
                var then = Statement();
                // An else binds to the nearest if, because the inner Statement call takes it
                // first.
                var otherwise = AcceptKeyword("else") ? Statement() : null;
                return new IfStatement(condition, then, otherwise, start);
            }
            // Reading one token ahead tells "x = 1;" from an expression statement. Without it, "="
            // would be parsed as equality by Comparison. The let form and the plain form build the
            // same AssignStatement.
            if (Current.Kind == TokenKind.Identifier && !Keywords.Contains(Current.Text) && tokens[index + 1].Is("="))
            {
                var name = Name();
                Expect("=");
                var value = Expression();
                Expect(";");
                return new AssignStatement(name, value, start);
            }
            var expression = Expression();
            Expect(";");
            return new ExpressionStatement(expression, start);
        }

        private Expr Expression() => Or();

        private Expr Or()
        {
            var left = And();
            // The keyword "or" and the symbol "||" build the same "or" node; And does the same for
            // "and" and "&&".
            while (Current.IsKeyword("or") || Current.Is("||"))
            {
                var position = Next().Position;
                left = new BinaryExpr("or", left, And(), position);
            }
            return left;
        }

        private Expr And()
        {
            var left = Not();
            while (Current.IsKeyword("and") || Current.Is("&&"))
            {
                var position = Next().Position;
                left = new BinaryExpr("and", left, Not(), position);
            }
            return left;
        }

        private Expr Not()
        {
            if (Current.IsKeyword("not") || Current.Is("!"))
            {
                var position = Next().Position;
                // Because not sits above comparison, "not a = b" negates the whole comparison. The
                // recursion lets "not not x" nest.
                return new UnaryExpr("not", Not(), position);
            }
            return Comparison();
        }

        private Expr Comparison()
        {
            var left = Join();
            while (true)
            {
                string op;
                // Only symbol tokens can be comparison operators. "=" means the same as "==", and
                // "<>" the same as "!=". Comparisons chain to the left, so a < b < c compares the
                // result of a < b with c.
                switch (Current.Kind == TokenKind.Symbol ? Current.Text : null)
                {
                    case "=":
                    case "==":
                        op = "==";
                        break;
                    case "!=":
                    case "<>":
                        op = "!=";
                        break;
                    case "<":
                    case "<=":
                    case ">":
                    case ">=":
                        op = Current.Text;
                        break;
                    default:
                        return left;
                }
                var position = Next().Position;
                left = new BinaryExpr(op, left, Join(), position);
            }
        }

        private Expr Join()
        {
            var left = Additive();
            // & is looser than + and -, so "a" & 1 + 2 adds first and gives "a3".
            while (Current.Is("&"))
            {
                var position = Next().Position;
                left = new BinaryExpr("&", left, Additive(), position);
            }
            return left;
        }

        private Expr Additive()
        {
            var left = Multiplicative();
            while (Current.Is("+") || Current.Is("-"))
            {
                var token = Next();
                left = new BinaryExpr(token.Text, left, Multiplicative(), token.Position);
            }
            return left;
        }

        private Expr Multiplicative()
        {
            var left = Unary();
            while (Current.Is("*") || Current.Is("/") || Current.Is("%"))
            {
                var token = Next();
                left = new BinaryExpr(token.Text, left, Unary(), token.Position);
            }
            return left;
        }

        private Expr Unary()
        {
            // A prefix - or * recurses, so "- -x" and "*[a: 1]" parse. These bind tighter than
            // binary *, /, %.
            if (Current.Is("-") || Current.Is("*"))
            {
                var token = Next();
                return new UnaryExpr(token.Text, Unary(), token.Position);
            }
            return Postfix();
        }

        private Expr Postfix()
        {
            var expr = Primary();
            // Field access follows any primary, so a call result can be read, as in f(x).y, and
            // chains as in a.b.c.
            while (Current.Is("."))
            {
                var position = Next().Position;
                expr = new MemberExpr(expr, Name(), position);
            }
            return expr;
        }

        private Expr Primary()
        {
            var token = Current;
            switch (token.Kind)
            {
                case TokenKind.Number:
                    index++;
                    return new LiteralExpr(NumericTrinket.Create(token.Number), token.Position);
                case TokenKind.String:
                    index++;
                    return new LiteralExpr(StringTrinket.Create(token.Text), token.Position);
                case TokenKind.Identifier:
                    if (AcceptKeyword("true"))
                    {
                        return new LiteralExpr(BooleanTrinket.True, token.Position);
                    }
                    if (AcceptKeyword("false"))
                    {
                        return new LiteralExpr(BooleanTrinket.False, token.Position);
                    }
                    if (AcceptKeyword("table"))
                    {
                        Expect("(");
                        var columns = new List<string>();
                        // "table()" gives a table with no columns. Column names must be names, not
                        // keywords or quoted texts.
                        if (!Accept(")"))
                        {
                            do
                            {
                                columns.Add(Name());
                            }
                            while (Accept(","));
                            Expect(")");
                        }
                        return new EmptyTableExpr(columns, token.Position);
                    }
                    // map starts a map expression only when the next token could begin its source:
                    // not '(' (a call to map), not '.' (a field of a variable map), not End, and
                    // either a non-symbol, '[' or '*'. So "map(x)" is a call, while "map rows as
                    // [...]" is the map form.
                    if (token.IsKeyword("map") && !tokens[index + 1].Is("(") && !tokens[index + 1].Is(".") && tokens[index + 1].Kind != TokenKind.End
                        && (tokens[index + 1].Kind != TokenKind.Symbol || tokens[index + 1].Is("[") || tokens[index + 1].Is("*")))
                    {
                        index++;
                        // The source is a full expression. It stops at "as" because an identifier
                        // there continues no operator.
                        var source = Expression();
                        if (!AcceptKeyword("as"))
                        {
                            throw new FlowScriptException("Expected 'as' but found " + Current, Current.Position);
                        }
                        // The body extends as far as an expression can, so "map r as [a: 1] & t"
                        // includes "& t" inside the body.
                        return new MapExpr(source, Expression(), token.Position);
                    }
                    var name = Name();
                    // A name followed by '(' is a call; "f()" has no arguments.
                    if (Accept("("))
                    {
                        var arguments = new List<Expr>();
                        if (!Accept(")"))
                        {
                            do
                            {
                                arguments.Add(Expression());
                            }
                            while (Accept(","));
                            Expect(")");
                        }
                        return new CallExpr(name, arguments, token.Position);
                    }
                    return new VariableExpr(name, token.Position);
                // Parentheses only group, and no node is kept for them.
                case TokenKind.Symbol when token.Text == "(":
                    index++;
                    var inner = Expression();
                    Expect(")");
                    return inner;
                case TokenKind.Symbol when token.Text == "[":
                    index++;
                    var fields = new List<KeyValuePair<string, Expr>>();
                    if (!Accept("]"))
                    {
                        do
                        {
                            // Checking for ']' before each key allows a trailing comma, as in [a:
                            // 1,].
                            if (Current.Is("]"))
                            {
                                break;
                            }
                            // A key may be quoted text, which allows keywords or spaces, or a
                            // plain name.
                            var key = Current.Kind == TokenKind.String ? Next().Text : Name();
                            // Duplicate keys are compared case-sensitively, so [a: 1, A: 2] passes
                            // this check. The error points at the token after the repeated key.
                            if (fields.Any(f => f.Key == key))
                            {
                                throw new FlowScriptException("Field " + key + " is given twice", Current.Position);
                            }
                            Expect(":");
                            fields.Add(new KeyValuePair<string, Expr>(key, Expression()));
                        }
                        while (Accept(","));
                        Expect("]");
                    }
                    return new RecordExpr(fields, token.Position);
                default:
                    throw new FlowScriptException("Unexpected " + token, token.Position);
            }
        }
    }
}
