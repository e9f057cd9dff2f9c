using System;

namespace Pomelo.Serialization
{
    public partial class Serializer
    {
        /// <summary>
        /// A char is written as its 16-bit UTF-16 code unit, low byte first.
        /// </summary>
        public void AddChar(char value)
        {
            AddShort((short)value);
        }

        /// <summary>
        /// The float's 32 IEEE bits, little-endian, so it takes exactly BITS_IN_FLOAT.
        /// </summary>
        public void AddFloat(float value)
        {
            AddInt(BitConverter.SingleToInt32Bits(value));
        }

        /// <summary>
        /// The double's 64 IEEE bits, little-endian, so it takes exactly BITS_IN_DOUBLE.
        /// </summary>
        public void AddDouble(double value)
        {
            AddLong(BitConverter.DoubleToInt64Bits(value));
        }
    }
}
