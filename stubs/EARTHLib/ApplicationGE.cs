// Stand-in for Google Earth's COM API (EARTHLib), which no registry serves: just enough for ZalteVex.Framework to run.
namespace EARTHLib
{
    public interface ApplicationGE : IApplicationGE
    {
    }
}
