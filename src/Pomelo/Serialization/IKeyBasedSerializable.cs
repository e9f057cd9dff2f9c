namespace Pomelo.Serialization
{
    /// <summary>
    /// An object that writes its fields by name into a KeyBasedSerializer and reads them back from a
    /// KeyBasedDeserializer. Nested objects write into the parent's serializer, so they never call
    /// Start or Finish themselves.
    /// </summary>
    public interface IKeyBasedSerializable
    {
        void Serialize(KeyBasedSerializer serializer);
        void Deserialize(KeyBasedDeserializer deserializer);
    }
}
