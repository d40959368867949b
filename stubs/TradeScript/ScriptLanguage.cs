// Stand-in for the outside trading-script engine: the script language itself (tokenizer,
// precedence-climbing parser and evaluator over a series of bars). The public classes that the
// program uses (Backtest, Alert, Validator) are in ScriptObjects.cs and run scripts through this.
//
// Grammar (keywords and names are case-insensitive):
//   script     := expression
//   expression := binary operators by precedence, lowest first:
//                   OR
//                   AND, and NOT used between two operands ("a NOT b" means "a AND NOT b")
//                   <  >  =  <>  >=  <=
//                   +  -
//                   *  /  %
//   unary      := NOT expression-at-comparison-level | - unary | + unary | primary
//   primary    := number | field | average "(" expression "," expression ")" | "(" expression ")"
//   field      := OPEN | HIGH | LOW | CLOSE | VOLUME
//   average    := SMA | EMA | VMA | WMA | TMA | TSMA   (source series, constant period >= 1)
// Every expression is a series with one value per bar. A comparison or logical operator gives 1
// or 0; a value is true when it is neither 0 nor undefined (NaN). A moving average is undefined
// until it has a full period of defined values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Modulus.TradeScript.Language
{
    internal enum HelpTopic { None, Syntax, Names, Averages, Data }

    internal sealed class ScriptException : Exception
    {
        public readonly HelpTopic Topic;
        public ScriptException(string message, HelpTopic topic) : base(message) { Topic = topic; }
    }

    internal static class ScriptHelpText
    {
        const string Fields = "Price fields: OPEN, HIGH, LOW, CLOSE, VOLUME.";
        const string Operators =
            "Arithmetic operators: + - * / % (remainder).\r\n" +
            "Comparison operators: < > = <> >= <= (they give 1 for true and 0 for false).\r\n" +
            "Logical operators: AND, OR, NOT. \"A NOT B\" means \"A AND NOT B\".\r\n" +
            "Parentheses group an expression. Numbers use a period as the decimal point.";
        const string Averages =
            "Moving averages take a source series and a period, e.g. SMA(CLOSE, 14):\r\n" +
            "SMA simple, EMA exponential, VMA variable (volatility adjusted), WMA weighted,\r\n" +
            "TMA triangular, TSMA time series (linear regression value at the bar).\r\n" +
            "The period must be a number of at least 1.";

        public static string For(HelpTopic topic)
        {
            switch (topic)
            {
                case HelpTopic.Syntax:
                    return "A script is one expression that is true on the bars where the signal is given, e.g.\r\n" +
                           "SMA(CLOSE, 14) > EMA(CLOSE, 28) AND CLOSE > OPEN\r\n\r\n" + Operators + "\r\n\r\n" + Fields + "\r\n\r\n" + Averages;
                case HelpTopic.Names:
                    return Fields + "\r\n\r\n" + Averages;
                case HelpTopic.Averages:
                    return Averages;
                case HelpTopic.Data:
                    return "Bars must be loaded before a script can be run against them.";
                default:
                    return "";
            }
        }
    }

    internal enum TokenKind { Number, Name, Operator, LeftParen, RightParen, Comma, End }

    internal sealed class Token
    {
        public TokenKind Kind;
        public string Text;
        public double Number;
        public int Position;
    }

    internal static class Tokenizer
    {
        static readonly string[] TwoCharOperators = { "<>", ">=", "<=" };
        const string OneCharOperators = "<>=+-*/%";

        public static List<Token> Tokenize(string script)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < script.Length)
            {
                char c = script[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (char.IsDigit(c) || (c == '.' && i + 1 < script.Length && char.IsDigit(script[i + 1])))
                {
                    while (i < script.Length && char.IsDigit(script[i])) i++;
                    if (i < script.Length && script[i] == '.')
                    {
                        i++;
                        while (i < script.Length && char.IsDigit(script[i])) i++;
                    }
                    // An exponent is taken only when digits follow it, so "14EMA" is not a number.
                    if (i < script.Length && (script[i] == 'e' || script[i] == 'E'))
                    {
                        int j = i + 1;
                        if (j < script.Length && (script[j] == '+' || script[j] == '-')) j++;
                        if (j < script.Length && char.IsDigit(script[j]))
                        {
                            i = j;
                            while (i < script.Length && char.IsDigit(script[i])) i++;
                        }
                    }
                    string text = script.Substring(start, i - start);
                    tokens.Add(new Token
                    {
                        Kind = TokenKind.Number,
                        Text = text,
                        Number = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture),
                        Position = start
                    });
                    continue;
                }
                if (char.IsLetter(c) || c == '_')
                {
                    while (i < script.Length && (char.IsLetterOrDigit(script[i]) || script[i] == '_')) i++;
                    tokens.Add(new Token { Kind = TokenKind.Name, Text = script.Substring(start, i - start).ToUpperInvariant(), Position = start });
                    continue;
                }
                if (c == '(') { tokens.Add(new Token { Kind = TokenKind.LeftParen, Text = "(", Position = i++ }); continue; }
                if (c == ')') { tokens.Add(new Token { Kind = TokenKind.RightParen, Text = ")", Position = i++ }); continue; }
                if (c == ',') { tokens.Add(new Token { Kind = TokenKind.Comma, Text = ",", Position = i++ }); continue; }
                if (i + 1 < script.Length && Array.IndexOf(TwoCharOperators, script.Substring(i, 2)) >= 0)
                {
                    tokens.Add(new Token { Kind = TokenKind.Operator, Text = script.Substring(i, 2), Position = i });
                    i += 2;
                    continue;
                }
                if (OneCharOperators.IndexOf(c) >= 0)
                {
                    tokens.Add(new Token { Kind = TokenKind.Operator, Text = c.ToString(), Position = i++ });
                    continue;
                }
                throw new ScriptException("Unexpected character '" + c + "' at position " + (i + 1) + ".", HelpTopic.Syntax);
            }
            tokens.Add(new Token { Kind = TokenKind.End, Text = "end of script", Position = script.Length });
            return tokens;
        }
    }

    /// <summary>The bars a script is evaluated on, oldest first.</summary>
    internal sealed class BarSeries
    {
        public readonly List<double> Open = new List<double>();
        public readonly List<double> High = new List<double>();
        public readonly List<double> Low = new List<double>();
        public readonly List<double> Close = new List<double>();
        public readonly List<double> Volume = new List<double>();
        public int Count { get { return Close.Count; } }

        public void Clear()
        {
            Open.Clear(); High.Clear(); Low.Clear(); Close.Clear(); Volume.Clear();
        }

        public void Add(double open, double high, double low, double close, double volume)
        {
            Open.Add(open); High.Add(high); Low.Add(low); Close.Add(close); Volume.Add(volume);
        }
    }

    internal abstract class Node
    {
        public abstract double[] Evaluate(BarSeries bars);
        public virtual bool IsConstant { get { return false; } }
        /// <summary>The value of a constant expression (only valid when IsConstant).</summary>
        public double ConstantValue()
        {
            var one = new BarSeries();
            one.Add(0, 0, 0, 0, 0);
            return Evaluate(one)[0];
        }

        public static bool IsTrue(double value)
        {
            return !double.IsNaN(value) && value != 0;
        }

        protected static bool Defined(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }

    internal sealed class NumberNode : Node
    {
        readonly double _value;
        public NumberNode(double value) { _value = value; }
        public override bool IsConstant { get { return true; } }
        public override double[] Evaluate(BarSeries bars)
        {
            var result = new double[bars.Count];
            for (int i = 0; i < result.Length; i++) result[i] = _value;
            return result;
        }
    }

    internal sealed class FieldNode : Node
    {
        readonly string _field;
        public FieldNode(string field) { _field = field; }
        public static bool IsField(string name)
        {
            return name == "OPEN" || name == "HIGH" || name == "LOW" || name == "CLOSE" || name == "VOLUME";
        }
        public override double[] Evaluate(BarSeries bars)
        {
            switch (_field)
            {
                case "OPEN": return bars.Open.ToArray();
                case "HIGH": return bars.High.ToArray();
                case "LOW": return bars.Low.ToArray();
                case "CLOSE": return bars.Close.ToArray();
                default: return bars.Volume.ToArray();
            }
        }
    }

    internal sealed class UnaryNode : Node
    {
        readonly string _op;
        readonly Node _operand;
        public UnaryNode(string op, Node operand) { _op = op; _operand = operand; }
        public override bool IsConstant { get { return _operand.IsConstant; } }
        public override double[] Evaluate(BarSeries bars)
        {
            double[] v = _operand.Evaluate(bars);
            for (int i = 0; i < v.Length; i++)
                v[i] = _op == "NOT" ? (IsTrue(v[i]) ? 0 : 1) : -v[i];
            return v;
        }
    }

    internal sealed class BinaryNode : Node
    {
        readonly string _op;
        readonly Node _left, _right;
        public BinaryNode(string op, Node left, Node right) { _op = op; _left = left; _right = right; }
        public override bool IsConstant { get { return _left.IsConstant && _right.IsConstant; } }

        public override double[] Evaluate(BarSeries bars)
        {
            double[] a = _left.Evaluate(bars);
            double[] b = _right.Evaluate(bars);
            var r = new double[a.Length];
            for (int i = 0; i < r.Length; i++) r[i] = Apply(a[i], b[i]);
            return r;
        }

        double Apply(double a, double b)
        {
            bool known = !double.IsNaN(a) && !double.IsNaN(b);
            switch (_op)
            {
                case "+": return a + b;
                case "-": return a - b;
                case "*": return a * b;
                case "/": return b == 0 ? double.NaN : a / b;
                case "%": return b == 0 ? double.NaN : a % b;
                case "<": return known && a < b ? 1 : 0;
                case ">": return known && a > b ? 1 : 0;
                case "=": return known && a == b ? 1 : 0;
                case "<>": return known && a != b ? 1 : 0;
                case ">=": return known && a >= b ? 1 : 0;
                case "<=": return known && a <= b ? 1 : 0;
                case "AND": return IsTrue(a) && IsTrue(b) ? 1 : 0;
                case "OR": return IsTrue(a) || IsTrue(b) ? 1 : 0;
                case "NOT": return IsTrue(a) && !IsTrue(b) ? 1 : 0;
                default: throw new InvalidOperationException(_op);
            }
        }
    }

    internal sealed class AverageNode : Node
    {
        readonly string _kind;
        readonly Node _source;
        readonly int _period;

        public AverageNode(string kind, Node source, int period) { _kind = kind; _source = source; _period = period; }

        public static bool IsAverage(string name)
        {
            return name == "SMA" || name == "EMA" || name == "VMA" || name == "WMA" || name == "TMA" || name == "TSMA";
        }

        public override double[] Evaluate(BarSeries bars)
        {
            double[] x = _source.Evaluate(bars);
            switch (_kind)
            {
                case "SMA": return Simple(x, _period);
                case "EMA": return Exponential(x, _period);
                case "VMA": return Variable(x, _period);
                case "WMA": return Weighted(x, _period);
                case "TMA": return Simple(Simple(x, _period / 2 + 1), (_period + 1) / 2);
                default: return TimeSeries(x, _period);
            }
        }

        // Each average restarts after an undefined source value, so it is defined only once a
        // full period of defined values precedes the bar. 'run' counts those values.

        static double[] Simple(double[] x, int p)
        {
            var r = new double[x.Length];
            double sum = 0;
            int run = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (!Defined(x[i])) { run = 0; sum = 0; r[i] = double.NaN; continue; }
                run++;
                sum += x[i];
                if (run > p) sum -= x[i - p];
                r[i] = run >= p ? sum / p : double.NaN;
            }
            return r;
        }

        static double[] Exponential(double[] x, int p)
        {
            var r = new double[x.Length];
            double k = 2.0 / (p + 1), ema = 0, sum = 0;
            int run = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (!Defined(x[i])) { run = 0; sum = 0; r[i] = double.NaN; continue; }
                run++;
                if (run < p) { sum += x[i]; r[i] = double.NaN; continue; }
                if (run == p) ema = (sum + x[i]) / p;          // seeded with the simple average
                else ema += k * (x[i] - ema);
                r[i] = ema;
            }
            return r;
        }

        static double[] Variable(double[] x, int p)
        {
            // Exponential average whose smoothing is scaled by the absolute Chande momentum
            // (net move over total move) of the last p changes.
            var r = new double[x.Length];
            double alpha = 2.0 / (p + 1), vma = 0;
            int run = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (!Defined(x[i])) { run = 0; r[i] = double.NaN; continue; }
                run++;
                if (run <= p) { r[i] = double.NaN; continue; }
                double up = 0, down = 0;
                for (int j = i - p + 1; j <= i; j++)
                {
                    double d = x[j] - x[j - 1];
                    if (d > 0) up += d; else down -= d;
                }
                double vi = up + down == 0 ? 0 : Math.Abs(up - down) / (up + down);
                if (run == p + 1)
                {
                    double sum = 0;
                    for (int j = i - p + 1; j <= i; j++) sum += x[j];
                    vma = sum / p;
                }
                else vma += alpha * vi * (x[i] - vma);
                r[i] = vma;
            }
            return r;
        }

        static double[] Weighted(double[] x, int p)
        {
            var r = new double[x.Length];
            double divisor = p * (p + 1) / 2.0;
            int run = 0;
            for (int i = 0; i < x.Length; i++)
            {
                if (!Defined(x[i])) { run = 0; r[i] = double.NaN; continue; }
                run++;
                if (run < p) { r[i] = double.NaN; continue; }
                double sum = 0;
                for (int j = 0; j < p; j++) sum += (p - j) * x[i - j];
                r[i] = sum / divisor;
            }
            return r;
        }

        static double[] TimeSeries(double[] x, int p)
        {
            // Least-squares line through the last p values, read at the current bar.
            var r = new double[x.Length];
            int run = 0;
            double sx = p * (p - 1) / 2.0, sxx = (p - 1) * p * (2.0 * p - 1) / 6.0;
            double denominator = p * sxx - sx * sx;
            for (int i = 0; i < x.Length; i++)
            {
                if (!Defined(x[i])) { run = 0; r[i] = double.NaN; continue; }
                run++;
                if (run < p) { r[i] = double.NaN; continue; }
                if (p == 1) { r[i] = x[i]; continue; }
                double sy = 0, sxy = 0;
                for (int j = 0; j < p; j++)
                {
                    double y = x[i - p + 1 + j];
                    sy += y;
                    sxy += j * y;
                }
                double slope = (p * sxy - sx * sy) / denominator;
                double intercept = (sy - slope * sx) / p;
                r[i] = intercept + slope * (p - 1);
            }
            return r;
        }
    }

    /// <summary>Precedence-climbing parser from script text to an expression tree.</summary>
    internal sealed class Parser
    {
        const int OrLevel = 1, AndLevel = 2, ComparisonLevel = 3, AddLevel = 4, MultiplyLevel = 5;

        readonly List<Token> _tokens;
        int _pos;

        Parser(string script) { _tokens = Tokenizer.Tokenize(script); }

        public static Node Parse(string script)
        {
            if (script == null || script.Trim() == "")
                throw new ScriptException("The script is empty.", HelpTopic.Syntax);
            var parser = new Parser(script);
            Node node = parser.ParseExpression(OrLevel);
            Token t = parser.Peek;
            if (t.Kind != TokenKind.End)
                throw new ScriptException("Unexpected '" + t.Text + "' at position " + (t.Position + 1) + ".", HelpTopic.Syntax);
            return node;
        }

        Token Peek { get { return _tokens[_pos]; } }
        Token Next() { return _tokens[_pos++]; }

        static int BinaryLevel(Token t)
        {
            if (t.Kind == TokenKind.Name)
            {
                if (t.Text == "OR") return OrLevel;
                if (t.Text == "AND" || t.Text == "NOT") return AndLevel;
                return 0;
            }
            if (t.Kind != TokenKind.Operator) return 0;
            switch (t.Text)
            {
                case "+": case "-": return AddLevel;
                case "*": case "/": case "%": return MultiplyLevel;
                default: return ComparisonLevel;
            }
        }

        Node ParseExpression(int minLevel)
        {
            Node left = ParseUnary();
            while (true)
            {
                Token op = Peek;
                int level = BinaryLevel(op);
                if (level == 0 || level < minLevel) break;
                Next();
                Node right = ParseExpression(level + 1);
                left = new BinaryNode(op.Text, left, right);
            }
            return left;
        }

        Node ParseUnary()
        {
            Token t = Peek;
            if (t.Kind == TokenKind.Name && t.Text == "NOT")
            {
                Next();
                return new UnaryNode("NOT", ParseExpression(ComparisonLevel));
            }
            if (t.Kind == TokenKind.Operator && t.Text == "-")
            {
                Next();
                return new UnaryNode("-", ParseUnary());
            }
            if (t.Kind == TokenKind.Operator && t.Text == "+")
            {
                Next();
                return ParseUnary();
            }
            return ParsePrimary();
        }

        Node ParsePrimary()
        {
            Token t = Next();
            switch (t.Kind)
            {
                case TokenKind.Number:
                    return new NumberNode(t.Number);
                case TokenKind.LeftParen:
                    {
                        Node inner = ParseExpression(OrLevel);
                        Expect(TokenKind.RightParen, "')'");
                        return inner;
                    }
                case TokenKind.Name:
                    if (Peek.Kind == TokenKind.LeftParen)
                        return ParseCall(t);
                    if (FieldNode.IsField(t.Text))
                        return new FieldNode(t.Text);
                    if (AverageNode.IsAverage(t.Text))
                        throw new ScriptException(t.Text + " needs a source and a period, e.g. " + t.Text + "(CLOSE, 14).", HelpTopic.Averages);
                    if (t.Text == "AND" || t.Text == "OR" || t.Text == "NOT")
                        break;
                    throw new ScriptException("Unknown name '" + t.Text + "' at position " + (t.Position + 1) + ".", HelpTopic.Names);
            }
            if (t.Kind == TokenKind.End)
                throw new ScriptException("The script ends where a value was expected.", HelpTopic.Syntax);
            throw new ScriptException("Unexpected '" + t.Text + "' at position " + (t.Position + 1) + ".", HelpTopic.Syntax);
        }

        Node ParseCall(Token name)
        {
            if (!AverageNode.IsAverage(name.Text))
                throw new ScriptException("Unknown function '" + name.Text + "' at position " + (name.Position + 1) + ".", HelpTopic.Names);
            Next(); // (
            var args = new List<Node>();
            if (Peek.Kind != TokenKind.RightParen)
            {
                args.Add(ParseExpression(OrLevel));
                while (Peek.Kind == TokenKind.Comma)
                {
                    Next();
                    args.Add(ParseExpression(OrLevel));
                }
            }
            Expect(TokenKind.RightParen, "')'");
            if (args.Count != 2)
                throw new ScriptException(name.Text + " takes 2 arguments (source, period), not " + args.Count + ".", HelpTopic.Averages);
            if (!args[1].IsConstant)
                throw new ScriptException("The period of " + name.Text + " must be a number.", HelpTopic.Averages);
            double value = args[1].ConstantValue();
            if (double.IsNaN(value) || double.IsInfinity(value) || Math.Round(value, MidpointRounding.AwayFromZero) < 1 || value > int.MaxValue)
                throw new ScriptException("The period of " + name.Text + " must be at least 1.", HelpTopic.Averages);
            return new AverageNode(name.Text, args[0], (int)Math.Round(value, MidpointRounding.AwayFromZero));
        }

        void Expect(TokenKind kind, string what)
        {
            Token t = Next();
            if (t.Kind != kind)
                throw new ScriptException("Expected " + what + " but found '" + t.Text + "' at position " + (t.Position + 1) + ".", HelpTopic.Syntax);
        }
    }
}
