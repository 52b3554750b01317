/*
 * Declares a global four-argument delegate whose result is always float.
 */
#region PUBLIC DELEGATE REFS

public delegate float Func<in T1, in T2, in T3, in T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
#endregion
