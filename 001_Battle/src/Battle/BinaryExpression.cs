/*
 * Expression node that pairs a BinaryExpressionType with a left and a right operand expression.
 * The constructor stores all three without checks, and each stays settable afterwards, so a tree
 * can be rewired in place.
 */
using System;
using VALMEBEX.Core.Expressions.Domain;

namespace Battle {

    public class BinaryExpression : Expression2 {

        public BinaryExpression(BinaryExpressionType type, Expression2 left, Expression2 right) {
            this.Type = type;

            this.LeftExpression = left;
            this.RightExpression = right;
        }

        public Expression2 LeftExpression {
            get;
            set;
        }

        public Expression2 RightExpression {
            get;
            set;
        }

        public BinaryExpressionType Type {
            get;
            set;
        }
    }

}
