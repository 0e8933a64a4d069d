/*
 * Serializable exception that carries only a message; it has no other constructors.
 */
using System;

namespace VelreFen.QuickStep.Common.Exception
    {
        [Serializable]
        public class BlockException : System.Exception
        {
            public BlockException(string message) : base(message) { }
        }
    }
