// Stand-in for the commercial Nevron serialization (namespace Nevron.Serialization): the format the
// docking state is told to use.
namespace Nevron.Serialization
{
	public enum PersistencyFormat { Binary, XML, CustomXML }
}
