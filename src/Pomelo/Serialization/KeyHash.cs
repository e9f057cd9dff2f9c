namespace Pomelo.Serialization
{
    /// <summary>
    /// The key of a field in a save. It must be the same in every run, which string.GetHashCode is
    /// not on .NET (it is randomized per process), so the name is hashed here (32-bit FNV-1a).
    /// </summary>
    public static class KeyHash
    {
        public static int Of(string name)
        {
            uint hash = 2166136261;
            for (int i = 0; i < name.Length; i++)
            {
                hash = (hash ^ name[i]) * 16777619;
            }
            return (int)hash;
        }
    }
}
