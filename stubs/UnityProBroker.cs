// Stand-in for Unity Pro Server's broker (Schneider Electric's COM automation server, Windows only):
// it opens a project kept in a plain XML file instead of an .STU file.
using System.Xml.Linq;

namespace UnityProBroker
{
	public class PServerBroker
	{
		public UnityProServer.IApplication OpenApplication(string StuFileName)
		{
			return new UnityProServer.Application(new UnityProServer.Project { Element = XElement.Load(StuFileName) });
		}
	}
}
