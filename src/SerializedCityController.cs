/// <summary>
/// Holds the array of serialized cities.
/// </summary>
public class SerializedCityController
{
    public SerializedCity[] Cities;
}
