/*
 * Delegate shapes for handlers given a name plus named parameters or variable data.
 */
namespace Battle {
    public delegate void NamedCommandHandler(string name, NamedParameters args);
    public delegate void NamedDataHandler(string name, VariableInfoCollection args);
}
