// Stand-in for Unity Pro Server (Schneider Electric's COM automation server, Windows only):
// the project is a plain XML file, each element named after its type, items directly under their owner,
// and every Export saves the object's own element, as read, to the file.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityProServer
{
	public class ServerObject
	{
		internal XElement Element;

		public string Name
		{
			get { return (string)Element.Attribute("Name"); }
			set { Element.SetAttributeValue("Name", value); }
		}

		public void Export(string FileNameToExport, int ExportOption = 0)
		{
			Element.Save(FileNameToExport);
		}

		protected T Child<T>(string ElementName) where T : ServerObject, new()
		{
			return new T { Element = Element.Element(ElementName) ?? new XElement(ElementName) };
		}

		protected TList Items<TList, TItem>(string ElementName) where TList : List<TItem>, new() where TItem : ServerObject, new()
		{
			TList Items = new TList();
			Items.AddRange(Element.Elements(ElementName).Select(ItemElement => new TItem { Element = ItemElement }));
			return Items;
		}
	}

	public class Application : IApplication
	{
		Project TheProject;

		public Application(Project project)
		{
			TheProject = project;
		}

		public IProject this[int lWriteAccessToken] => TheProject;

		public void ProjectClose()
		{
			TheProject = null;
		}
	}

	public class Project : ServerObject, IProject
	{
		public Variables Variables => Child<Variables>("Variables");
		public Program Program => Child<Program>("Program");
		public Configuration Configuration => Child<Configuration>("Configuration");
		public FctModules FctModules => Items<FctModules, FctModule>("FctModule");
		public Networks Networks => Items<Networks, Network>("Network");
		public Ddts Ddts => Items<Ddts, Ddt>("Ddt");
		public Dfbs Dfbs => Items<Dfbs, Dfb>("Dfb");
		public Efbs Efbs => Items<Efbs, ServerObject>("Efb");
		public IODdts IODdts => Items<IODdts, IODdt>("IODdt");
	}

	public class Program : ServerObject
	{
		public Tasks Tasks => Items<Tasks, Task>("Task");
		public IOEvents IOEvents => Items<IOEvents, IOEvent>("IOEvent");
		public TimerEvents TimerEvents => Items<TimerEvents, TimerEvent>("TimerEvent");
	}

	public class Configuration : ServerObject, IConfiguration
	{
		public Cpu Cpu => Child<Cpu>("Cpu");
	}

	public class Cpu : ServerObject
	{
		public string Family => (string)Element.Attribute("Family");
		public string PartNumber => (string)Element.Attribute("PartNumber");
	}

	public class Variables : ServerObject, IVariables
	{
		public IEnumerator GetEnumerator()
		{
			return Element.Elements("Variable").GetEnumerator();
		}
	}

	public class Ddt : ServerObject, IDdt { }
	public class Dfb : ServerObject, IDfb { }
	public class Task : ServerObject, ITask { }
	public class IOEvent : ServerObject, IIOEvent { }
	public class TimerEvent : ServerObject, ITimerEvent { }
	public class FctModule : ServerObject, IFctModule { }
	public class IODdt : ServerObject { }
	public class Network : ServerObject, INetwork { }

	public class Ddts : List<Ddt> { }
	public class Dfbs : List<Dfb> { }
	public class Efbs : List<ServerObject> { }
	public class Tasks : List<Task> { }
	public class IOEvents : List<IOEvent> { }
	public class TimerEvents : List<TimerEvent> { }
	public class FctModules : List<FctModule> { }
	public class IODdts : List<IODdt> { }
	public class Networks : List<Network> { }
}
