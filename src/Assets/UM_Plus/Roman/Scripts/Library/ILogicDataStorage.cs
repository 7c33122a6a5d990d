/*
 * Contract for data loaded either from a path or from a parsed PList.
 */
namespace PelbeLor.Library.Data
{
    public interface ILogicDataStorage
    {
        void Load(string path);
        void Load(PList plist);
    }
}
