namespace Ellelor.Halide
{
    /// <summary>
    /// The data store that a DsQuery is built for. DsQuery only keeps the reference it is given, so the class needs no members here.
    /// </summary>
    public class DataStore
    {
    }
}
