/*
 * Sends toast notifications to a separate local service: ShowToast builds a small JSON message and
 * SendToToastAsync writes it as UTF-8 over the named pipe ZMToastService. Any failure is logged
 * through Log.Err and is not passed on to the caller.
 */
using System;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;

namespace Library.Common
{
    public static class ToastManager
    {
        public static async Task ShowToast(string message, bool isSuccess)
        {
            try
            {
                // JsonConvert.ToString quotes and escapes the message; the bool is written under
                // Err as the string True or False.
                string jsonMessage = $"{{\"Be\":{Newtonsoft.Json.JsonConvert.ToString(message)},\"Err\":\"{isSuccess}\"}}";
                await SendToToastAsync(jsonMessage);
            }
            catch (Exception e)
            {
                Log.Err(e, true);
            }
        }

        private static async Task SendToToastAsync(string message)
        {
            // Gives up before opening the pipe when BKOfficeService.EnsureServiceRunning returns
            // false.
            if (!BKOfficeService.EnsureServiceRunning())
            {
                throw new Exception("无法连接到Toast通知服务");
            }
            using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", "ZMToastService", PipeDirection.Out))
            {
                try
                {
                    // The blocking Connect, with a 1000 ms timeout, runs on a pool thread so the
                    // caller is not blocked; a timeout gets its own exception message.
                    await Task.Run(() => pipeClient.Connect(1000));
                    byte[] messageBytes = Encoding.UTF8.GetBytes(message);
                    await pipeClient.WriteAsync(messageBytes, 0, messageBytes.Length);
                    await pipeClient.FlushAsync();
                }
                catch (TimeoutException)
                {
                    throw new Exception("连接到Toast服务超时");
                }
                catch (Exception ex)
                {
                    throw new Exception("发送消息到Toast服务失败", ex);
                }
            }
        }
    }

}
