/*
 * Runs the command-line entry point with a concrete exporter against small XML projects saved in a
 * temporary folder, then reads back Units.xml and the exported files. The constructor redirects
 * console output and error to string writers so usage and exception messages can be asserted.
 * Dispose resets the exit code and deletes the folder. Project and Item build the input XML, and
 * UnitAttributes flattens the result into path-to-attribute maps so whole dictionaries can be
 * compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GenericUnits.CodeExporters;
using Xunit;

namespace UnityExporter.Tests
{
	// One class: the tests redirect the console, so they must not run in parallel.
	public class ExporterTests : IDisposable
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own fresh folder.
		/// </summary>
		readonly string Folder = Directory.CreateTempSubdirectory().FullName;
		readonly StringWriter Output = new StringWriter();
		readonly StringWriter Errors = new StringWriter();

		public ExporterTests()
		{
			Console.SetOut(Output);
			Console.SetError(Errors);
		}

		public void Dispose()
		{
			// Main sets the process-wide exit code to 1 on failure, so it must be reset before
			// later tests run.
			Environment.ExitCode = 0;
			Directory.Delete(Folder, true);
		}

		string OutFolder => Path.Combine(Folder, "out");

		void Run(params string[] args)
		{
			DefaultEntryPoint.Main(args, new Exporter());
		}

		XElement Export(XElement project)
		{
			string ProjectFile = Path.Combine(Folder, "project.xml");
			project.Save(ProjectFile);
			Run(ProjectFile, OutFolder);
			// Units.xml sits at the output root; if it was not written, Load throws and the test
			// fails.
			return XElement.Load(Path.Combine(OutFolder, "Units.xml"));
		}

		static XElement Project(params XElement[] items)
		{
			// Every project carries a Cpu whose Family and PartNumber the first test expects as
			// the device's DeviceName and Subtype.
			return new XElement("Project", new XAttribute("Name", "Plant"),
				new XElement("Configuration", new XElement("Cpu", new XAttribute("Family", "Modicon M340"), new XAttribute("PartNumber", "BMX P34 2020"))),
				items);
		}

		static XElement Item(string type, string name, params object[] content)
		{
			return new XElement(type, new XAttribute("Name", name), content);
		}

		// "folder/.../unit name" -> the unit's attribute
		static Dictionary<string, string> UnitAttributes(XElement units, string attribute)
		{
			// Ancestors lists the nearest Folder first, hence Reverse. For example, MAST inside
			// Program then Tasks gives "Program/Tasks/MAST", and a Unit with no Folder ancestor is
			// keyed by its bare name. ToDictionary throws on duplicate paths.
			return units.Descendants("Unit").ToDictionary(
				Unit => string.Join("/", Unit.Ancestors("Folder").Reverse().Select(Parent => (string)Parent.Attribute("Name")).Append((string)Unit.Attribute("Name"))),
				Unit => (string)Unit.Attribute(attribute));
		}

		[Fact]
		public void ExportsEveryUnitIntoItsFolderWithItsType()
		{
			XElement MotorType = Item("Ddt", "Motor_T", Item("Field", "Speed", new XAttribute("Type", "INT")));
			XElement Input = Project(
				new XElement("Variables", Item("Variable", "Start", new XAttribute("Type", "EBOOL"))),
				new XElement("Program", Item("Task", "MAST"), Item("Task", "FAST"), Item("IOEvent", "EVT0"), Item("TimerEvent", "TIMER0")),
				MotorType, Item("Ddt", "Belt_T"), Item("Dfb", "Valve"), Item("FctModule", "Filling"), Item("IODdt", "T_ANA_IN"), Item("Network", "Ethernet_1"));

			XElement Units = Export(Input);

			Assert.Equal("Plant", (string)Units.Attribute("Name"));
			Assert.Equal("Unity", (string)Units.Attribute("Workbench"));
			XElement Device = Units.Element("Device");
			Assert.Equal(new[] { "Plant", "Modicon M340", "BMX P34 2020", "CPU100" },
				new[] { "Name", "DeviceName", "Subtype", "CPUType" }.Select(Name => (string)Device.Attribute(Name)));
			Assert.Equal(new Dictionary<string, string>
			{
				["Configuration"] = "OtherType",
				["Variables"] = "Library",
				["Whole Program/ZEF"] = "TypeNotAttributed",
				["DDT/Motor_T"] = "UserDefinedType",
				["DDT/Belt_T"] = "UserDefinedType",
				["DFB/Valve"] = "DataStructureType",
				["Program/Tasks/MAST"] = "Program",
				["Program/Tasks/FAST"] = "Program",
				["Program/IO Events/EVT0"] = "TypeNotAttributed",
				["Program/Timer Events/TIMER0"] = "TypeNotAttributed",
				["Function Modules/Filling"] = "TypeNotAttributed",
				["Networks/Ethernet_1"] = "UserDefinedFunction",
			}, UnitAttributes(Units, "Type"));
			// The device directory is named after the device's list entry, which here is the
			// project name.
			string DeviceFolder = Path.Combine(OutFolder, "Plant");
			// The exported DDT file holds the element exactly as it appears in the input.
			Assert.True(XNode.DeepEquals(MotorType, XElement.Load(Path.Combine(DeviceFolder, "DDT", "Motor_T.xml"))));
			// IODdt items get a directory but no files, and no entry in the expected map.
			Assert.Empty(Directory.GetFiles(Path.Combine(DeviceFolder, "IODDT")));
			Assert.True(File.Exists(Path.Combine(DeviceFolder, "Whole Program", "application.ZEF")));

			// A second export into the same folder overwrites nothing.
			XElement Again = Export(Input);
			// The first run left Motor_T.xml in place, so the file name gets the suffix _1.
			Assert.Equal("Motor_T_1.xml", UnitAttributes(Again, "XMLFile")["DDT/Motor_T"]);
		}

		[Fact]
		public void TakesEachDfbLanguageFromItsSource()
		{
			XElement Units = Export(Project(
				Item("Dfb", "St", new XElement("STSource", "Out := In;")),
				Item("Dfb", "Il", new XElement("ILSource")),
				Item("Dfb", "Ld", new XElement("LDSource")),
				Item("Dfb", "Chart", new XElement("ChartSource")),
				Item("Dfb", "None")));

			Dictionary<string, string> Languages = UnitAttributes(Units, "Language");
			// A ChartSource maps to FBDSource, and a Dfb with no source maps to
			// PCBConfigurationLabel.
			Assert.Equal(
				new[] { "STSource", "ILSource", "LDSource", "FBDSource", "PCBConfigurationLabel" },
				new[] { "St", "Il", "Ld", "Chart", "None" }.Select(Name => Languages["DFB/" + Name]));
		}

		[Fact]
		public void FailsWithExitCodeOneOnWrongArgumentsOrMissingProject()
		{
			// With one argument the usage check returns before anything is written, so the folder
			// stays empty.
			Run(Path.Combine(Folder, "project.xml"));
			Assert.Contains("Usage: ", Output.ToString());
			Assert.Contains("<project file> <target folder>", Output.ToString());
			Assert.Equal(1, Environment.ExitCode);
			Assert.Empty(Directory.GetFileSystemEntries(Folder));

			// The exit code is reset so the next assertion proves that the second run set it
			// again.
			Environment.ExitCode = 0;
			Run(Path.Combine(Folder, "missing.xml"), OutFolder);
			// Loading the missing project throws FileNotFoundException, which OutputException
			// prints with its full type name.
			Assert.StartsWith("System.IO.FileNotFoundException: ", Errors.ToString());
			Assert.Equal(1, Environment.ExitCode);
			// The exception stops Export before Units.xml is saved.
			Assert.False(File.Exists(Path.Combine(OutFolder, "Units.xml")));
		}
	}
}
