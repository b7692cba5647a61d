/*
 * Exception that carries nothing beyond its own type.
 */
using System;

namespace Shikalog.Services
{
    public class ParseLimitOverException : Exception
    {
        public ParseLimitOverException()
        {
        }
    }
}
