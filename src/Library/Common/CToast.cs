/*
 * Shows user notifications. Success and Err prefix the text with a BKStrings toast marker and send
 * it as a command to BKOfficeService, logging any exception. One Alert overload routes to Success
 * or Err by AntdUI type, and the other opens a modal Alert window.
 */
using Library.WPF;


namespace Library.Common
{
    /// <summary>
    ///     简单的Toast类
    /// </summary>
    public class CToast
    {
        /// <summary>
        /// Declared async but contains no await, so the send runs synchronously on the caller's
        /// thread; the try/catch is needed because an exception escaping an async void method
        /// cannot be caught by the caller.
        /// </summary>
        public static async void Success(string Str)
        {
            try
            {
                BKOfficeService.SendCommand(BKStrings.Toast提示 + Str);
            }
            catch (System.Exception Ex)
            {
                // A failed success toast is logged with ShowErr true, so Log.Err may in turn try
                // CToast.Err to report it.
                Log.Err(Ex, true);
            }
        }

        public static async void Err(string Str)
        {
            try
            {
                BKOfficeService.SendCommand(BKStrings.Toast警告 + Str);
            }
            catch (System.Exception Ex)
            {
                // Passing false stops Log.Err from calling CToast.Err again, which would repeat
                // the same failing send.
                Log.Err(Ex, false);
            }
        }

        /// <summary>按类型提示：成功为提示，其余为警告</summary>
        public static void Alert(string Str, AntdUI.TType Type)
        {
            // Every type other than Success, including informational ones, goes out as a warning
            // toast.
            if (Type == AntdUI.TType.Success) Success(Str);
            else Err(Str);
        }

        public static void Alert(string Str, string Title = "温馨提示")
        {
            // ShowDialog blocks the caller until the dialog is closed.
            new Alert(Str, Title).ShowDialog();
        }
    }
}
