/*
 * Helpers for long-running UI work: moving progress values onto the control's UI thread, and
 * toggling a button between its busy and idle states. UpdateProgress can be called from worker
 * threads. ChangeButtonStatus touches the button directly, so it must be called on the UI thread.
 */
namespace Library
{
    /// <summary>
    /// 主界面功能类，包含进度更新和按钮状态管理等功能
    /// </summary>
    public static class NewFormFunctions
    {
        /// <summary>
        /// 定义按钮状态的枚举
        /// </summary>
        public enum ButtonStatus
        {
            EndWork = 0,   // 工作结束状态
            Working = 1    // 工作中状态
        }

        /// <summary>
        /// 更新进度条值
        /// </summary>
        /// <param name="progress">进度条控件</param>
        /// <param name="result">进度值</param>
        internal static void UpdateProgress(AntdUI.Progress progress, double result)
        {
            System.Windows.Forms.Form form = progress.FindForm();
            // A progress bar that is not on a form, or whose form is disposed, is skipped so no
            // Invoke goes to a dead handle.
            if ((form != null) && !form.IsDisposed)
            {
                if (progress.InvokeRequired)
                {
                    // Invoke re-enters this method on the UI thread and blocks the worker until
                    // the value is set.
                    progress.Invoke(new System.Action<AntdUI.Progress, double>(NewFormFunctions.UpdateProgress), new object[] { progress, result });
                    return;
                }
                // The double is narrowed to float with no clamping here.
                progress.Value = (float)result;
            }
        }

        /// <summary>
        /// 改变按钮状态
        /// </summary>
        /// <param name="btn">按钮控件</param>
        /// <param name="status">按钮状态</param>
        /// <param name="text">按钮文本</param>
        /// <returns>如果工作中返回true，否则返回false</returns>
        internal static bool ChangeButtonStatus(AntdUI.Button btn, NewFormFunctions.ButtonStatus status, string text = "")
        {
            // An empty text keeps the button's current caption.
            if (!string.IsNullOrEmpty(text))
            {
                btn.Text = text;
            }

            if (status == NewFormFunctions.ButtonStatus.Working)
            {
                btn.Enabled = false;
                return true;
            }

            // Any status other than Working or EndWork (such as a cast value of 2) leaves Enabled
            // unchanged and returns false.
            if (status == NewFormFunctions.ButtonStatus.EndWork)
            {
                btn.Enabled = true;
                return false;
            }

            // 默认情况下返回false
            return false;
        }
    }
}
