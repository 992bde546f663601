/*
 * The binary operators an expression can carry. Members take implicit values 0 to 18 in
 * declaration order.
 */
using System.Diagnostics.Contracts;
using System.Linq.Expressions;

namespace VALMEBEX.Core.Expressions.Domain {
    public enum BinaryExpressionType {
        And,
        Or,
        NotEqual,
        LesserOrEqual,
        GreaterOrEqual,
        Lesser,
        Greater,
        Equal,
        Minus,
        Plus,
        Modulo,
        Div,
        Times,
        BitwiseOr,
        BitwiseAnd,
        BitwiseXOr,
        LeftShift,
        RightShift,
        Unknown
    }
}
