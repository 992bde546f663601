/*
 * Unary operator kinds (logical not, negation, bitwise not) and the value kinds expressions work
 * with.
 */
using System;
using System.Diagnostics.Contracts;

namespace VALMEBEX.Core.Expressions.Domain {
    public enum UnaryExpressionType {
        Not,
        Negate,
        BitwiseNot
    }

    public enum ValueType {
        Integer,
        String,
        DateTime,
        Float,
        Boolean
    }
}
