/*
 * Evaluates the numeric expression held by a Resolvable: decimal numbers, + - * / %, brackets and
 * signs, where each reference marker stands for the numeric value of the next reference.
 * expression := term { (+|-) term }, term := factor { (*|/|%) factor },
 * factor := number | reference | ( expression ) | (+|-) factor.
 */
using System;
using System.Globalization;
using TordeLor.Engine;

internal sealed partial class ExpressionEvaluator
{
    private string text;
    private int referenceIndex;

    public decimal Evaluate(Resolvable resolvable)
    {
        this.resolver = resolvable;
        this.text = resolvable.Format ?? string.Empty;
        this.length = this.text.Length;
        this.position = 0;
        this.referenceIndex = 0;

        this.NextToken();
        decimal result = this.Expression();
        if (this.currentToken != Token.End)
        {
            throw new FormatException("Unexpected character at " + this.position + " in \"" + this.text + "\"");
        }
        return result;
    }

    private decimal Expression()
    {
        decimal value = this.Term();
        while (this.currentToken == Token.Plus || this.currentToken == Token.Minus)
        {
            Token op = this.currentToken;
            this.NextToken();
            decimal right = this.Term();
            value = op == Token.Plus ? value + right : value - right;
        }
        return value;
    }

    private decimal Term()
    {
        decimal value = this.Factor();
        while (this.currentToken == Token.Multiply || this.currentToken == Token.Divide || this.currentToken == Token.Mod)
        {
            Token op = this.currentToken;
            this.NextToken();
            decimal right = this.Factor();
            switch (op)
            {
                case Token.Multiply: value *= right; break;
                case Token.Divide: value /= right; break;
                default: value %= right; break;
            }
        }
        return value;
    }

    private decimal Factor()
    {
        switch (this.currentToken)
        {
            case Token.Number:
                decimal number = this.tokenValue;
                this.NextToken();
                return number;
            case Token.Minus:
                this.NextToken();
                return -this.Factor();
            case Token.Plus:
                this.NextToken();
                return this.Factor();
            case Token.OpenBracket:
                this.NextToken();
                decimal value = this.Expression();
                if (this.currentToken != Token.CloseBracket)
                {
                    throw new FormatException("Missing ')' in \"" + this.text + "\"");
                }
                this.NextToken();
                return value;
        }
        throw new FormatException("Missing operand at " + this.position + " in \"" + this.text + "\"");
    }

    private void NextToken()
    {
        while (this.position < this.length && char.IsWhiteSpace(this.text[this.position]))
        {
            this.position++;
        }

        if (this.position >= this.length)
        {
            this.currentToken = Token.End;
            return;
        }

        char c = this.text[this.position];
        if (c == Resolvable.ReferenceMarker)
        {
            this.position++;
            BaseObject value = this.resolver.References[this.referenceIndex++].Value;
            object native = value.Native;
            this.tokenValue = native is decimal ? (decimal)native : (decimal)value.ConvertTo(typeof(NumericObject), null).Native;
            this.currentToken = Token.Number;
        }
        else if (char.IsDigit(c) || c == '.')
        {
            int start = this.position;
            while (this.position < this.length && (char.IsDigit(this.text[this.position]) || this.text[this.position] == '.'))
            {
                this.position++;
            }
            this.tokenValue = decimal.Parse(this.text.Substring(start, this.position - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            this.currentToken = Token.Number;
        }
        else if ("+-*/%()".IndexOf(c) >= 0)
        {
            this.position++;
            this.currentToken = (Token)c;
        }
        else
        {
            throw new FormatException("Unexpected character '" + c + "' in \"" + this.text + "\"");
        }
    }
}
