/*
 * Shows and hides a loading indicator by sending BKStrings.Loading command strings to
 * BKOfficeService; a failed send is logged and may raise an error toast.
 */
using System;

namespace Library.Common
{
    public static class Loading
    {
        public static void Show(string text = "")
        {
            try
            {
                // The text is appended directly to the command prefix, so an empty text sends the
                // bare show command.
                BKOfficeService.SendCommand(BKStrings.Loading.显示 + text);
            }
            catch (Exception Ex)
            {
                Log.Err(Ex);
            }
        }

        public static void Hide()
        {
            try
            {
                BKOfficeService.SendCommand(BKStrings.Loading.隐藏);
            }
            catch (Exception Ex)
            {
                Log.Err(Ex);
            }
        }
    }
}
