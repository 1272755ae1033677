/*
 * Checks IniFiles against a fresh file with a random name in the temp folder.
 */
using System;
using System.IO;
using AutoUpdate;
using Xunit;

namespace DrateVel.Tests
{
    public class IniFilesTests
    {
        [Fact]
        public void ValuesWrittenToTwoSectionsReadBackAndASecondWriteReplacesOne()
        {
            IniFiles ini = new IniFiles(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini"));
            ini.IniWritevalue("Server", "Url", "http://127.0.0.1:18080/");
            ini.IniWritevalue("Client", "Name", "示例");
            ini.IniWritevalue("Server", "Port", "18080");
            // Rewriting Url replaces its value in place rather than adding a second line.
            ini.IniWritevalue("Server", "Url", "http://127.0.0.1/");

            Assert.Equal("http://127.0.0.1/", ini.IniReadvalue("Server", "Url"));
            Assert.Equal("18080", ini.IniReadvalue("Server", "Port"));
            Assert.Equal("示例", ini.IniReadvalue("Client", "Name"));
            // A key missing from a section reads as an empty string.
            Assert.Equal("", ini.IniReadvalue("Client", "Url"));
            // Sections keep the order of their first write, and each line ends with CRLF.
            Assert.Equal("[Server]\r\nUrl=http://127.0.0.1/\r\nPort=18080\r\n[Client]\r\nName=示例\r\n", File.ReadAllText(ini.path));
        }
    }
}
