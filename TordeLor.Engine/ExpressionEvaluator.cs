internal sealed partial class ExpressionEvaluator
{
    private ExpressionEvaluator.Token currentToken;
    private decimal tokenValue;
    private int position;
    private int length;
    private TordeLor.Engine.Resolvable resolver;

    /// <summary>
    /// Operator tokens take their own character codes, so they cannot clash with End and Number at
    /// 0 and 1.
    /// </summary>
    private enum Token : ushort
    {
        /// <summary>
        /// Being zero, End is also the enum's default value.
        /// </summary>
        End          = 0,
        Number       = 1,
        Plus         = '+',
        Minus        = '-',
        Multiply     = '*',
        Divide       = '/',
        Mod          = '%',
        OpenBracket  = '(',
        CloseBracket = ')'
    }
}
