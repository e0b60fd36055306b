using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace Library.Common
{
    /// <summary>
    /// 插件通知服务（命名管道 ZMToastService）的客户端：发送 Toast、Loading 命令，服务未运行时启动它
    /// </summary>
    public static class BKOfficeService
    {
        public const string PipeName = "ZMToastService";

        public static void SendCommand(string Command)
        {
            if (!EnsureServiceRunning())
            {
                throw new Exception("无法连接到Toast通知服务");
            }
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out))
            {
                pipe.Connect(1000);
                byte[] bytes = Encoding.UTF8.GetBytes(Command);
                pipe.Write(bytes, 0, bytes.Length);
                pipe.Flush();
            }
        }

        /// <summary>管道不在时启动通知服务（插件目录下的 ZMToastService.exe），等它就绪</summary>
        public static bool EnsureServiceRunning()
        {
            if (IsServing())
            {
                return true;
            }
            string exe = Path.Combine(Info.AppPath, PipeName + ".exe");
            if (!File.Exists(exe))
            {
                return false;
            }
            Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false });
            for (int i = 0; i < 50; i++)
            {
                if (IsServing())
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        private static bool IsServing()
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out))
                {
                    pipe.Connect(100);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
