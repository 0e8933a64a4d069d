/*
 * Serializable exception with a single constructor that takes only a message.
 */
using System;

namespace VelreFen.QuickStep.Common.Exceptions
{
    [Serializable]
    public class SequencerException : System.Exception
    {
        public SequencerException(string message) : base(message) { }
    }
}
