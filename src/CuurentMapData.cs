/// <summary>
/// Holds the map screen's callback object in a single public settable field.
/// </summary>
public class CuurentMapData
{
    public IMapCB MapCb;
}
