/*
 * Starts the stub center once for every test class in the center collection and closes its
 * listener when they are done.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace DrateVel.Tests
{
    /// <summary>
    /// 测试期间启动中心端替身(stubs/StubServer),数据文件随测试输出复制
    /// </summary>
    public class CenterFixture : IDisposable
    {
        /// <summary>
        /// Runs when xUnit builds the fixture, before the first test that uses it.
        /// </summary>
        private readonly HttpListener listener = StubServer.Program.Start(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "clients.txt"),
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoClient"));

        public void Dispose()
        {
            listener.Close();
        }
    }

    [CollectionDefinition("center")]
    public class CenterCollection : ICollectionFixture<CenterFixture>
    {
    }
}
