// Stand-in for UnityEngine.UnityException (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public partial class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
