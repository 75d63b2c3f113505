/*
 * Wraps a single boolean in an immutable message that is set only through the constructor.
 */
namespace IxnoTec.Core.Models
{
    public class BoolMessage
    {
        public bool Value { get; }
        public BoolMessage(bool value) { Value = value; }
    }
}
