using System.Collections.Generic;

namespace Battle {

    // The expression tree nodes that ExpressionVisitor and the evaluation delegates name. Nothing
    // builds or evaluates these trees; they hold only what those callers need to compile.
    public abstract class Expression2 {
    }

    public class ValueExpression : Expression2 {
    }

    public class CallExpression : Expression2 {
    }

    public class ParameterExpression2 : Expression2 {
    }

    public class ConditionalExpression : Expression2 {
    }

    public class FunctionExpression : Expression2 {
    }

    public class NamedParameters : Dictionary<string, object> {
    }

    public class VariableInfoCollection : Dictionary<string, object> {
    }
}
