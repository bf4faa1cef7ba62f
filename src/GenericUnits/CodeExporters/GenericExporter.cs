/*
 * Exports a project's units to files and a Units.xml index, using abstract hooks that a concrete
 * exporter implements. Export opens the project and adds one Device element for each listed
 * device. It walks each device's folder tree with ExportFolder, then closes the project and saves
 * Units.xml. ExportFolder mirrors the tree as directories and as nested Folder elements, adding a
 * Unit element for each unit the hook accepts. CurrentFolder is set before the unit hook runs, so
 * GetUniqFilePath, called from that hook, picks names in the directory being filled.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace GenericUnits.CodeExporters
{
	public abstract class GenericExporter
	{
		/// <summary>
		/// Holds the directory currently being filled; ExportFolder sets it and GetUniqFilePath
		/// reads it, so it is null until Export reaches a folder.
		/// </summary>
		string CurrentFolder;

		protected abstract object OpenProjectImplementation(string projectFile);
		protected abstract bool CloseProjectImplementation(object projectInstance);
		protected abstract string GetProjectNameImplementation(object projectInstance);
		protected abstract string GetWorkbenchIdentifyingStringImplementation(object projectInstance);
		protected abstract string[] ListDevicesImplementation(object projectInstance);
		protected abstract object GetDeviceImplementation(string name, int position, object projectInstance);
		protected abstract string GetDeviceNameImplementation(object deviceInstance);
		protected abstract string GetDeviceSubtypeImplementation(object deviceInstance);
		protected abstract CPUType GetDeviceCPUTypeImplementation(object deviceInstance);
		/// <summary>
		/// Folder keys become directory and Folder element names, so they must be valid path
		/// segments; unit keys are not used.
		/// </summary>
		protected abstract Dictionary<string, object> EnumerateExportablePOUImplementation(object unknowKindParentFolder);
		protected abstract Dictionary<string, object> EnumerateFoldersImplementation(object unknowKindParentFolder);
		/// <summary>
		/// A false return skips the unit; a null POUSCLFile leaves out the SCLFile attribute.
		/// </summary>
		protected abstract bool ExportPOUImplementation(
			object POUEntity, object POUParent, string targetFolder, out string POUName, out UnitType POUType, out UnitLanguage POULangage, out bool POUProtected, out string POUXMLFile, out string POUSCLFile);

		public void Export(string projectFile, string targetFolder)
		{
			object Project = OpenProjectImplementation(projectFile);
			XElement ProjectElement = new XElement("Project",
				new XAttribute("Name", GetProjectNameImplementation(Project)),
				new XAttribute("Workbench", GetWorkbenchIdentifyingStringImplementation(Project)));
			string[] Devices = ListDevicesImplementation(Project);
			for (int Position = 0; Position < Devices.Length; Position++)
			{
				object Device = GetDeviceImplementation(Devices[Position], Position, Project);
				XElement DeviceElement = new XElement("Device",
					new XAttribute("Name", Devices[Position]),
					new XAttribute("DeviceName", GetDeviceNameImplementation(Device)),
					new XAttribute("Subtype", GetDeviceSubtypeImplementation(Device)),
					new XAttribute("CPUType", GetDeviceCPUTypeImplementation(Device)));
				ProjectElement.Add(DeviceElement);
				// Each device's tree goes into a subdirectory named by its list entry.
				ExportFolder(Device, Path.Combine(targetFolder, Devices[Position]), DeviceElement);
			}
			// Units.xml is written last, so any exception before this point leaves no Units.xml
			// behind.
			CloseProjectImplementation(Project);
			ProjectElement.Save(Path.Combine(targetFolder, "Units.xml"));
		}

		void ExportFolder(object folder, string path, XElement folderElement)
		{
			Directory.CreateDirectory(path);
			CurrentFolder = path;
			foreach (KeyValuePair<string, object> Entry in EnumerateExportablePOUImplementation(folder))
			{
				string POUName, POUXMLFile, POUSCLFile;
				UnitType POUType;
				UnitLanguage POULangage;
				bool POUProtected;
				if (ExportPOUImplementation(Entry.Value, folder, path, out POUName, out POUType, out POULangage, out POUProtected, out POUXMLFile, out POUSCLFile))
				{
					folderElement.Add(new XElement("Unit",
						new XAttribute("Name", POUName),
						new XAttribute("Type", POUType),
						new XAttribute("Language", POULangage),
						new XAttribute("Protected", POUProtected),
						new XAttribute("XMLFile", POUXMLFile),
						POUSCLFile == null ? null : new XAttribute("SCLFile", POUSCLFile)));
				}
			}
			// Units are exported before subfolders because the recursion changes CurrentFolder and
			// does not restore it.
			foreach (KeyValuePair<string, object> Entry in EnumerateFoldersImplementation(folder))
			{
				XElement FolderElement = new XElement("Folder", new XAttribute("Name", Entry.Key));
				folderElement.Add(FolderElement);
				ExportFolder(Entry.Value, Path.Combine(path, Entry.Key), FolderElement);
			}
		}

		protected string GetUniqFilePath(string fileName)
		{
			string FilePath = Path.Combine(CurrentFolder, fileName);
			// If Motor_T.xml exists this tries Motor_T_1.xml, then Motor_T_2.xml. Nothing is
			// created here, so two calls made before either file is written return the same path.
			for (int Number = 1; File.Exists(FilePath); Number++)
			{
				FilePath = Path.Combine(CurrentFolder, Path.GetFileNameWithoutExtension(fileName) + "_" + Number + Path.GetExtension(fileName));
			}
			return FilePath;
		}
	}
}
