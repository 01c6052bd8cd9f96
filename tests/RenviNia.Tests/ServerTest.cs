using System;
using RenviNia.ViewModel;
using Stub = TimerServer.TimerServer;

namespace RenviNia.Tests
{
    /// <summary>
    /// Starts the stand-in timing server on a free loopback port and points the program at it.
    /// </summary>
    public abstract class ServerTest : IDisposable
    {
        protected readonly Stub Server = Stub.StartOnFreePort();
        protected readonly VM_InfoSetting Setting = VM_InfoSetting.GetInstance();

        protected ServerTest()
        {
            Global.TIMER_URL = Server.Host;
            Global.LOGIN_URL = Server.Host;
            Global.IsReadLocalFlg = false;
            Global.IsCanOffLine = false;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
