/*
 * Connects the generic exporter's override hooks to a COM project server.
 * OpenProjectImplementation creates a broker, opens the application and returns its project, and
 * the device and project hooks cast their argument back to IProject; as a device,
 * GetDeviceImplementation passes the project back unchanged. EnumerateFoldersImplementation splits
 * a project or a program into named child collections, EnumerateExportablePOUImplementation turns
 * a collection into name-to-entity pairs, and ExportPOUImplementation has one entity export itself
 * to a file and then reads that file to pick a language. CloseProjectImplementation relies on the
 * application stored by the open call, so both must run on the same instance and in that order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

using UnityBroker = UnityProBroker.PServerBroker;
using UnityProject = UnityProServer.IProject;
using UnityProgram = UnityProServer.Program;

namespace UnityExporter
{
	using UnityProServer;

	public class Exporter : GenericUnits.CodeExporters.GenericExporter
	{
		/// <summary>
		/// A new broker is created by each open call and is held only in this field.
		/// </summary>
		UnityBroker UnityBroker;
		/// <summary>
		/// Set by OpenProjectImplementation and needed later by CloseProjectImplementation to close
		/// the project.
		/// </summary>
		IApplication UnityApplication;

		/// <summary>
		/// Gives the whole project a folder of its own. When this wrapper reaches
		/// EnumerateExportablePOUImplementation it yields the single entry "ZEF", whereas the bare
		/// project yields Configuration and Variables.
		/// </summary>
		private class POUWholeApplication
		{
			public UnityProject TheProject;

		}

		/// <summary>
		/// Picks a branch from the runtime type of the folder object and keys each child by its
		/// Name. Dictionary.Add throws ArgumentException if two children share a name. Any other
		/// object, such as the Efbs collection or a Program, gets an empty dictionary.
		/// </summary>
		protected override Dictionary<string, object> EnumerateExportablePOUImplementation(object unknowKindParentFolder)
		{
			Dictionary<string, object> POUs = new Dictionary<string, object>();

			// Project
			if (unknowKindParentFolder is UnityProServer.IProject)
			{
				UnityProServer.IProject theProject = unknowKindParentFolder as UnityProServer.IProject;
				// The project itself contributes only these two entries, under fixed keys; its
				// collections are reached as folders instead.
				POUs.Add("Configuration", theProject.Configuration);
				POUs.Add("Variables", theProject.Variables);
				
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.Ddts)
			{
				Ddts POUCollection = unknowKindParentFolder as Ddts;
				// The foreach casts each element of the COM collection to Ddt, and the branches
				// below repeat the same pattern.
				foreach (Ddt CurrentDdt in POUCollection)
				{
					POUs.Add(CurrentDdt.Name, CurrentDdt);
				}
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.Dfbs)
			{
				Dfbs POUCollection = unknowKindParentFolder as Dfbs;
				foreach (Dfb CurrentDfb in POUCollection)
				{
					POUs.Add(CurrentDfb.Name, CurrentDfb);
				}
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.Tasks)
			{
				Tasks POUCollection = unknowKindParentFolder as Tasks;
				foreach (Task CurrentTask in POUCollection)
				{
					POUs.Add(CurrentTask.Name, CurrentTask);
				}
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.IOEvents)
			{
				IOEvents POUCollection = unknowKindParentFolder as IOEvents;
				foreach (IOEvent CurrentIOEvent in POUCollection)
				{
					POUs.Add(CurrentIOEvent.Name, CurrentIOEvent);
				}
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.TimerEvents)
			{
				TimerEvents POUCollection = unknowKindParentFolder as TimerEvents;
				foreach (TimerEvent CurrentTimerEvent in POUCollection)
				{
					POUs.Add(CurrentTimerEvent.Name, CurrentTimerEvent);
				}
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.FctModules)
			{
				FctModules POUCollection = unknowKindParentFolder as FctModules;
				foreach (FctModule CurrentFctModule in POUCollection)
				{
					POUs.Add(CurrentFctModule.Name, CurrentFctModule);
				}
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.IODdts)
			{
				UnityProServer.IODdts POUCollection = unknowKindParentFolder as UnityProServer.IODdts;
				foreach (IODdt CurrentIODdt in POUCollection)
				{
					POUs.Add(CurrentIODdt.Name, CurrentIODdt);
				}
			}
			// Generic collection of POUs
			else if (unknowKindParentFolder is UnityProServer.Networks)
			{
				UnityProServer.Networks POUCollection = unknowKindParentFolder as UnityProServer.Networks;
				foreach (Network CurrentNetwork in POUCollection)
				{
					POUs.Add(CurrentNetwork.Name, CurrentNetwork);
				}
			}
			// Whole Program
			else if (unknowKindParentFolder is POUWholeApplication)
			{
				// This key matches the name that ExportPOUImplementation gives the project, which
				// it writes out as application.ZEF.
				POUs.Add("ZEF", (unknowKindParentFolder as POUWholeApplication).TheProject);
			}
			return POUs;
		}

		/// <summary>
		/// Returns named child folders for a project or a program and an empty dictionary for
		/// anything else. Collections such as Ddts therefore end the folder walk and only yield
		/// POUs.
		/// </summary>
		protected override Dictionary<string, object> EnumerateFoldersImplementation(object unknowKindParentFolder)
		{
			Dictionary<string, object> Folders = new Dictionary<string, object>();

			if (unknowKindParentFolder is UnityProject)
			{
				UnityProject TheProject = unknowKindParentFolder as UnityProject;
				// The project is wrapped instead of being added directly, because the project
				// branch of the POU enumeration would list Configuration and Variables, not the
				// whole-project export.
				POUWholeApplication WholeApp = new POUWholeApplication();
				WholeApp.TheProject = TheProject;
				Folders.Add("Whole Program", WholeApp);
				Folders.Add("DDT", TheProject.Ddts);
				Folders.Add("DFB", TheProject.Dfbs);
				// There is no POU branch for the Program object; it only unfolds into Tasks, IO
				// Events and Timer Events in the branch below.
				Folders.Add("Program", TheProject.Program);
				Folders.Add("EFB", TheProject.Efbs);
				Folders.Add("Function Modules", TheProject.FctModules);
				Folders.Add("IODDT", TheProject.IODdts);
				Folders.Add("Networks", TheProject.Networks);
			}
			else if (unknowKindParentFolder is UnityProgram)
			{
				UnityProgram theProgram = unknowKindParentFolder as UnityProgram;
				Folders.Add("Tasks", theProgram.Tasks);
				Folders.Add("IO Events", theProgram.IOEvents);
				Folders.Add("Timer Events", theProgram.TimerEvents);
			}

			return Folders;
		}


		/// <summary>
		/// Each branch sets the name, unit type and a default language, then has the entity export
		/// itself to a path from GetUniqFilePath. IODdt returns false with an empty POUXMLFile, and
		/// unrecognised entities return false with a null one; in both cases no file is written. On
		/// success the file is scanned to refine the language, and only its file name is returned.
		/// </summary>
		protected override bool ExportPOUImplementation(
			object POUEntity, object POUParent, string targetFolder, out string POUName, out GenericUnits.UnitType POUType, out GenericUnits.UnitLanguage POULangage, out bool POUProtected, out string POUXMLFile, out string POUSCLFile)
		{
			// These out values are the same for every branch, so they are set once here; no SCL
			// file is produced.
			POUProtected = false;
			POUSCLFile = null;
			string TmpFile = "";

			if (POUEntity is UnityProServer.Configuration)
			{
				POUName = "Configuration";
				POUType = GenericUnits.UnitType.OtherType;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				// The file name is the POU name plus .xml; the second Export argument is the
				// ExportOption parameter, passed as 0 in every branch.
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.Configuration as IConfiguration).Export(TmpFile, 0);
			}
			else if (POUEntity is UnityProServer.Ddt)
			{
				POUName = (POUEntity as UnityProServer.Ddt).Name;
				POUType = GenericUnits.UnitType.UserDefinedType;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				TmpFile = GetUniqFilePath(POUName + ".xml");

				(POUEntity as UnityProServer.Ddt as IDdt).Export(TmpFile, 0);
			}
			else if (POUEntity is UnityProServer.Dfb)
			{
				POUName = (POUEntity as UnityProServer.Dfb).Name;
				POUType = GenericUnits.UnitType.DataStructureType;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.Dfb as IDfb).Export(TmpFile, 0);
			}
			else if (POUEntity is Task)
			{
				POUName = (POUEntity as UnityProServer.Task).Name;
				POUType = GenericUnits.UnitType.Program;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.Task as ITask).Export(TmpFile, 0);
			}
			else if (POUEntity is UnityProServer.IOEvent)
			{
				POUName = (POUEntity as UnityProServer.IOEvent).Name;
				POUType = GenericUnits.UnitType.TypeNotAttributed;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.IOEvent as IIOEvent).Export(TmpFile, 0);
			}
			else if (POUEntity is UnityProServer.TimerEvent)
			{
				POUName = (POUEntity as UnityProServer.TimerEvent).Name;
				POUType = GenericUnits.UnitType.TypeNotAttributed;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.TimerEvent as ITimerEvent).Export(TmpFile, 0);
			}
			else if (POUEntity is UnityProServer.FctModule)
			{
				POUName = (POUEntity as UnityProServer.FctModule).Name;
				POUType = GenericUnits.UnitType.TypeNotAttributed;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.FctModule as IFctModule).Export(TmpFile, 0);
			}
			else if (POUEntity is UnityProServer.IODdt)
			{
				POUName = (POUEntity as UnityProServer.IODdt).Name;
				POUType = GenericUnits.UnitType.Object;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				POUXMLFile = "";
				// IODdts are listed by the enumeration but produce no file, and returning false
				// reports that.
				return false;
			}
			else if (POUEntity is UnityProServer.Network)
			{
				POUName = (POUEntity as UnityProServer.Network).Name;
				POUType = GenericUnits.UnitType.UserDefinedFunction;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.Network as INetwork).Export(TmpFile, 0);
			}
			else if (POUEntity is UnityProServer.Variables)
			{
				POUName = "Variables";
				POUType = GenericUnits.UnitType.Library;
				// This is the only branch whose default language is HwConfig; it stays in place if
				// the scan below finds no source marker.
				POULangage = GenericUnits.UnitLanguage.HwConfig;
				TmpFile = GetUniqFilePath(POUName + ".xml");
				(POUEntity as UnityProServer.Variables as IVariables).Export(TmpFile, 0);
			}
			else if (POUEntity is IProject)
			{
				POUName = "ZEF";
				POUType = GenericUnits.UnitType.TypeNotAttributed;
				POULangage = GenericUnits.UnitLanguage.PCBConfigurationLabel;
				// The whole project goes to a fixed file name instead of the POU name plus .xml.
				TmpFile = GetUniqFilePath("application.ZEF");
				(POUEntity as UnityProServer.IProject).Export(TmpFile, 0);
			}

			else
			{
				POUName = "";
				POUType = GenericUnits.UnitType.UnknowLibrary;
				POULangage = GenericUnits.UnitLanguage.BlackBox;
				POUXMLFile = null;
				return false;
			}

			// Only the file name is handed back, without its directory.
			POUXMLFile = Path.GetFileName(TmpFile);


			using (FileStream fileStream = File.OpenRead(TmpFile))
			using (StreamReader reader = new StreamReader(fileStream))
			{
				// Every matching line overwrites the language, so the last matching line wins, and
				// within one line STSource is tested first. For example, a line with LDSource
				// followed by a line with STSource gives STSource, and a single line holding both
				// markers also gives STSource. If no line matches, the branch default stays.
				while(!reader.EndOfStream)
				{
					string line = reader.ReadLine();
					if(line.Contains("STSource"))
					{
						POULangage = GenericUnits.UnitLanguage.STSource;
					}
					else if (line.Contains("ILSource"))
					{
						POULangage = GenericUnits.UnitLanguage.ILSource;
					}
					else if (line.Contains("LDSource"))
					{
						POULangage = GenericUnits.UnitLanguage.LDSource;
					}
					else if (line.Contains("ChartSource"))
					{
						POULangage = GenericUnits.UnitLanguage.FBDSource;
					}

				}
			}
			return true;
		}
		

		protected override GenericUnits.CPUType GetDeviceCPUTypeImplementation(object deviceInstance)
		{
			// Returns this fixed value whatever the device is.
			return GenericUnits.CPUType.CPU100;
		}

		protected override string GetDeviceNameImplementation(object deviceInstance)
		{
			// The device is the project object itself, so the name comes from its configuration's
			// CPU. An argument that is not a project makes the cast null, and the call then throws
			// NullReferenceException.
			return (deviceInstance as UnityProServer.IProject).Configuration.Cpu.Family;
		}

		protected override string GetDeviceSubtypeImplementation(object deviceInstance)
		{
			// The subtype comes from the same CPU as the device name, taken from its part number.
			return (deviceInstance as UnityProServer.IProject).Configuration.Cpu.PartNumber;
		}

		protected override string GetProjectNameImplementation(object projectInstance)
		{
			return (projectInstance as UnityProServer.IProject).Name;
		}

		/// <summary>
		/// The object returned here is what the other hooks receive as projectInstance and cast to
		/// IProject.
		/// </summary>
		protected override object OpenProjectImplementation(string projectFile)
		{
			UnityBroker = new UnityBroker();
			UnityApplication = UnityBroker.OpenApplication(projectFile);
			// The indexer's int argument is the write-access token parameter, passed here as 0; it
			// is not a position in a list.
			return UnityApplication[0];
		}

		/// <summary>
		/// Releases this runtime's references to the project, then closes it through the stored
		/// application. Any exception is printed and turned into false, including one caused by
		/// skipping the open call or by passing an argument that is not a Project.
		/// </summary>
		protected override bool CloseProjectImplementation(object projectInstance)
		{
			try
			{
				int count;
				// Release all project variable reference
				do
				{
					// ReleaseComObject returns the remaining reference count, so looping until it
					// reaches zero drops every reference this runtime holds on the object.
					count = Marshal.ReleaseComObject(projectInstance as Project);
				} while (count > 0);
				UnityApplication.ProjectClose();
			}
			catch (Exception ex)
			{
				GenericUnits.Utils.OutputFormatter.OutputException(ex);
				return false;
			}
			return true;
		}

		protected override object GetDeviceImplementation(string name, int position, object projectInstance)
		{
			// Each project has one device, the project itself; the name and position arguments are
			// not used.
			return projectInstance;
		}

		protected override string[] ListDevicesImplementation(object projectInstance)
		{
			string[] ListDevices = new string[1];
			// The single device name is the project name, and GetDeviceImplementation accepts any
			// name.
			ListDevices[0] = (projectInstance as UnityProServer.IProject).Name;
			return ListDevices;
		}

		protected override string GetWorkbenchIdentifyingStringImplementation(object projectInstance)
		{
			// Returns this constant label whatever the project is.
			return "Unity";
		}
	}
}
