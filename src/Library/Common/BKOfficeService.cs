/*
 * Sends text commands to a notification service over a local named pipe, and starts the service's
 * executable from the plug-in folder when nothing answers. SendCommand first tries a 100 ms
 * connect, then EnsureServiceRunning and a 1 s retry, and throws if both fail. Each command uses a
 * new connection, which is closed after its UTF-8 bytes are flushed.
 */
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
            NamedPipeClientStream pipe = Connect(100) ?? (EnsureServiceRunning() ? Connect(1000) : null)
                ?? throw new Exception("无法连接到Toast通知服务");
            using (pipe)
            {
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
            // Polls up to 50 times, 100 ms apart (about five seconds plus connect time), before
            // giving up with false.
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
            // Each probe opens a connection and closes it at once; a null result from Connect
            // simply means nothing answered.
            using (NamedPipeClientStream pipe = Connect(100))
            {
                return pipe != null;
            }
        }

        /// <summary>连接到通知服务的管道，超时未连上时为 null</summary>
        private static NamedPipeClientStream Connect(int Timeout)
        {
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out);
            try
            {
                pipe.Connect(Timeout);
                return pipe;
            }
            catch (Exception)
            {
                pipe.Dispose();
                return null;
            }
        }
    }
}
