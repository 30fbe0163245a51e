namespace LanbeTia.Unity.Json
{
    /// <summary>
    /// Something that writes itself as a <see cref="JsonObject"/>.
    /// </summary>
    public interface ISerialisable
    {
        JsonObject Serialise();
    }

    /// <summary>
    /// Something that reads itself back from a <see cref="JsonObject"/>.
    /// </summary>
    public interface IDeserialisable
    {
        void Deserialise(JsonObject json);
    }
}
