/*
 * Serializable exception that carries only a message; it has no other constructors.
 */
using System;

namespace VelreFen.QuickStep.Common.Exceptions
    {
        [Serializable]
        public class BlockException : System.Exception
        {
            public BlockException(string message) : base(message) { }
        }
    }
