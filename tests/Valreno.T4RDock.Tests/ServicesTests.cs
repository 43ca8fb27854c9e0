/*
 * Tests three service areas. GenericToolsProvider derives its package and component guids and
 * add-in name from the short name and Revit version, then writes Package.dtx and AppId.txt.
 * DeactivationUtils stores deactivated keys in a per-Revit-version file. RepositoryOptionProvider
 * fetches the product guid map and caches it. DeactivatedKeysFile is also called by Dock.Reset, so
 * every activation test starts with no deactivated keys.
 */
using System;
using System.IO;
using System.Linq;
using Valreno.MsiAppInstaller;
using Valreno.T4RDock.Models.Constants;
using Valreno.T4RDock.Services;
using Valreno.T4RDock.Services.Installation.GenericTools;
using Valreno.T4RDock.Services.Utils;
using Xunit;

namespace Valreno.T4RDock.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void GenericToolGetsItsProfileGuidsForTheRevitVersionAndWritesItsPackageFiles()
        {
            var tool = new GenericToolsProvider("ICS", "Pelvodor ICS", "2023", AppGuid.PelvodorIcs);
            Assert.True(tool.IsToolGeneric());
            Assert.Equal("b25bb0d5-c175-43d4-93e3-aa640f378592", tool.PackageGuid);
            Assert.Equal("6bc8fd38-c54c-4238-92fc-69de90a52d18", tool.ComponentGuid);
            Assert.Equal("510.Ac.Revit.InfiniClassifier.addin", tool.AddinName);

            // A new folder named by a fresh Guid, so files from an earlier run cannot satisfy the
            // asserts.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // Called before the two writers; the dtx is expected to carry a class and assembly
            // name that match this add-in file name.
            tool.SetAddinDllData(Path.Combine(folder, "InfiniClassifier.addin"));
            tool.CreateDtxFile(folder);
            tool.CreateAppIdTxtFile(folder);

            string dtx = File.ReadAllText(Path.Combine(folder, "Package.dtx"));
            Assert.Contains("<Definition Id=\"b25bb0d5-c175-43d4-93e3-aa640f378592\" Owner=\"PELRELIA\" Solution=\"Tools 4 Revit\" Name=\"Pelvodor ICS\" VersionMajor=\"23\" />", dtx);
            Assert.Contains("<Parameter Key=\"ClassName\" Value=\"InfiniClassifier\" />", dtx);
            Assert.Contains("<Parameter Key=\"Assembly\" Value=\"InfiniClassifier.dll\" />", dtx);
            // VersionMajor "23" and Status "Release2023" both come from the "2023" passed to the
            // constructor.
            Assert.Contains("<Parameter Key=\"Status\" Value=\"Release2023\" />", dtx);
            // AppId.txt holds the component guid; Trim ignores any trailing newline.
            Assert.Equal("6bc8fd38-c54c-4238-92fc-69de90a52d18", File.ReadAllText(Path.Combine(folder, "AppId.txt")).Trim());
        }

        [Fact]
        public void AnAppWithoutProfileIsNotGeneric()
        {
            // A short name with no profile yields a non-generic tool whose guids stay null.
            var tool = new GenericToolsProvider("XYZ", "Other tool", "2024", "00000000-1111-2222-3333-444444444444");
            Assert.False(tool.IsToolGeneric());
            Assert.Null(tool.PackageGuid);
        }

        [Fact]
        public void DeactivatedKeysAreStoredWithoutDashesAndReadBackInGroups()
        {
            string file = DeactivatedKeysFile();
            DeactivationUtils.AddLicenseKeyToFile("VT4RA-2K7QM-8XJ3N-5PLR6-WD9CE");
            DeactivationUtils.AddLicenseKeyToFile("AB12C-DE34F-GH56I-JK78L-MN90P");
            // Keys are joined with no dashes and no separator: two 25-character keys make one
            // 50-character string.
            Assert.Equal("VT4RA2K7QM8XJ3N5PLR6WD9CEAB12CDE34FGH56IJK78LMN90P", File.ReadAllText(file));
            // Reading back cuts the text into 25-character groups and puts a dash after every five
            // characters.
            Assert.Equal(new[] { "VT4RA-2K7QM-8XJ3N-5PLR6-WD9CE", "AB12C-DE34F-GH56I-JK78L-MN90P" }, DeactivationUtils.GetDeactivatedLicensesKeys());

            DeactivationUtils.RemoveLicenseKeyFromFile("VT4RA-2K7QM-8XJ3N-5PLR6-WD9CE");
            Assert.Equal(new[] { "AB12C-DE34F-GH56I-JK78L-MN90P" }, DeactivationUtils.GetDeactivatedLicensesKeys());

            // The text is 26 characters long, which is not a multiple of 25, and the test expects
            // no keys back rather than a partial one.
            File.WriteAllText(file, "AB12CDE34FGH56IJK78LMN90P1");
            Assert.Empty(DeactivationUtils.GetDeactivatedLicensesKeys());
        }

        [Fact]
        public void ProductGuidMapIsReadFromTheVendorApiWhenNotCached()
        {
            // Clearing the cache forces a fetch from the vendor API.
            RepositoryOptionProvider.ProductGuidMapList = null;
            var map = RepositoryOptionProvider.GetProductGuidMapList();
            Assert.Equal(3, map.Count);
            Assert.Equal("62822f68-62c9-4dcd-ad85-5e8c8359e6a1", map.Single(m => m.ProductName == "PelvodorIcs").ProductGuid);
            // The second call must return the same cached list instance.
            Assert.Same(map, RepositoryOptionProvider.GetProductGuidMapList());
        }

        /// <summary>The deactivated keys file of DeactivationUtils, emptied; its folder is made by the dock's installer.</summary>
        internal static string DeactivatedKeysFile()
        {
            string version = AppInstallConstants.CurrentRevitVersion;
            // The path is %ProgramData%\PELRELIA\<dock tools folder>\<Revit version>\<Revit
            // version>.dat.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PELRELIA", AppInstallConstants.FolderDockTools, version);
            // CreateDirectory does nothing if the folder exists, so File.Delete below cannot fail
            // for a missing folder.
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, version + ".dat");
            File.Delete(file);
            return file;
        }
    }
}
