/*
 * Abstract visitor with one Visit overload for each expression node type. C# chooses the overload
 * from the argument's compile-time type, so a node held as Expression2 reaches the Expression2
 * overload.
 */
namespace Battle {

    public abstract class ExpressionVisitor {

        public abstract void Visit(Expression2 expression);
        public abstract void Visit(ValueExpression expression);
        public abstract void Visit(BinaryExpression expression);
        public abstract void Visit(CallExpression expression);
        public abstract void Visit(ParameterExpression2 expression);
        public abstract void Visit(ConditionalExpression expression);
        public abstract void Visit(FunctionExpression expression);
    }

}
