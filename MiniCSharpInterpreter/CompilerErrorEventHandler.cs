/*
 * Defines the public callback signature that receives one CompilerError per call.
 */
namespace MiniCSharpInterpreter
{
    public delegate void CompilerErrorEventHandler(CompilerError error);
}
