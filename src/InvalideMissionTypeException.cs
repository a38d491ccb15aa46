/*
 * Declares an exception type adding nothing beyond the three standard Exception constructors.
 */
using System;

public class InvalideMissionTypeException : Exception
{
    public InvalideMissionTypeException()
    {}
    public InvalideMissionTypeException(string message) : base(message)
    {}
    /// <summary>
    /// The inner exception stays reachable through InnerException.
    /// </summary>
    public InvalideMissionTypeException(string message, Exception inner) : base(message, inner)
    {}
}
