using System;

namespace Pomelo.Serialization
{
    public partial class Deserializer
    {
        /// <summary>
        /// Reads the 16-bit code unit written by Serializer.AddChar.
        /// </summary>
        public char ReadChar()
        {
            return (char)(ushort)ReadShort();
        }

        /// <summary>
        /// Reads the 32 bits written by Serializer.AddFloat.
        /// </summary>
        public float ReadFloat()
        {
            return BitConverter.Int32BitsToSingle(ReadInt());
        }

        /// <summary>
        /// Reads the 64 bits written by Serializer.AddDouble.
        /// </summary>
        public double ReadDouble()
        {
            return BitConverter.Int64BitsToDouble(ReadLong());
        }
    }
}
