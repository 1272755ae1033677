/*
 * Tests the updater's version comparison on two hand-written lists, and the list download from the
 * stub center's AutoClient folder.
 */
using System;
using System.Collections;
using System.IO;
using AutoUpdate;
using Xunit;

namespace DrateVel.Tests
{
    [Collection("center")]
    public class UpdateTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes into its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "DrateVel.Tests." + Guid.NewGuid().ToString("N"));

        private string UpdateList(string name, string files)
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            // Only the File elements matter to CheckForUpdate; the Url text is filler.
            File.WriteAllText(path, "<AutoUpdater><Url>x</Url><Files>" + files + "</Files></AutoUpdater>");
            return path;
        }

        [Fact]
        public void CheckForUpdateCountsNewerAndMissingFilesOnly()
        {
            string server = UpdateList("server.xml", "<File Name=\"DrateVel.exe\" Ver=\"1.0.0.10\" /><File Name=\"AutoUpdate.exe\" Ver=\"1.0.0.0\" /><File Name=\"new.dll\" Ver=\"1.0.0.0\" />");
            string local = UpdateList("local.xml", "<File Name=\"DrateVel.exe\" Ver=\"1.0.0.9\" /><File Name=\"AutoUpdate.exe\" Ver=\"1.0.0.0\" />");
            Hashtable files;
            // DrateVel.exe counts because 10 beats 9 as a number, and new.dll because the local
            // list lacks it; AutoUpdate.exe is equal and is left out.
            Assert.Equal(2, new AppUpdater().CheckForUpdate(server, local, out files));
            Assert.Equal("1.0.0.10", files["DrateVel.exe"]);
            Assert.Equal("1.0.0.0", files["new.dll"]);
        }

        [Fact]
        public void DownAutoUpdateFilePutsTheServersListIntoTheFolder()
        {
            AppUpdater updater = new AppUpdater();
            // The doubled slash still reaches the file because the stub trims slashes from the
            // path after AutoClient/.
            updater.UpdaterUrl = "http://127.0.0.1:18080/AutoClient/" + "/UpdateList.xml";
            updater.DownAutoUpdateFile(dir);
            Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoClient", "UpdateList.xml")),
                File.ReadAllText(Path.Combine(dir, "UpdateList.xml")));
        }
    }
}
