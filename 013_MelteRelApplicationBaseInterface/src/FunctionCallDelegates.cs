using System;

namespace MelteRel.ApplicationBase.Interface
{
    /// <summary>
    /// Defines the signature for any function call.
    /// </summary>
    /// <typeparam name="T1">Datatype of parameter passed to the function</typeparam>
    /// <typeparam name="T2">Datatype of the return argument of the function</typeparam>
    /// <param name="parameter">parameter passed to the function</param>
    /// <returns>return value of the function</returns>
    /// <exception cref="System.InvalidOperationException">
    /// When the function fails to be executed
    /// </exception>
    public delegate T2 FunctionCall<T1, T2>(T1 parameter);

}
