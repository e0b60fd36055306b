/*
 * Dispatches ribbon clicks by the clicked control's Tag, resolved by reflection inside this
 * assembly. A Tag naming a Form type shows a new instance of that form. Otherwise the part after
 * the last dot names a method of the type before it, which is called on a new instance unless it
 * is static. Failures are logged and shown to the user instead of reaching Office.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Library.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace Library
{
    /// <summary>
    /// 功能区按钮的公共基类：按按钮的 Tag 运行功能
    /// </summary>
    public class CommonAction
    {
        /// <summary>开始一个功能：记下起始时间</summary>
        public static void StartAction()
        {
            TimeTracker.StartTime();
        }

        /// <summary>记录错误，ShowErr 时提示</summary>
        public static void Err(Exception Ex, bool ShowErr)
        {
            Log.Err(Ex, ShowErr);
        }

        /// <summary>选区前 Rows 行，每行前 Columns 个单元格的文本以 # 连接</summary>
        public static IEnumerable<string> GetHashRows(int Columns, int Rows)
        {
            Range selection = Globals.XlsApp.Selection;
            return selection.Rows.Cast<Range>().Take(Rows)
                .Select(row => string.Join("#", row.Cells.Cast<Range>().Take(Columns).Select(cell => (string)cell.Text)));
        }

        /// <summary>
        /// 运行一次点击：Tag 为“类.方法”时调用该方法（方法带控件参数时传入控件，事件处理方法另得空的事件参数），
        /// Tag 为窗口类时创建并显示窗口。类名相对于 Library 命名空间。
        /// </summary>
        public static void Run(IRibbonControl Control)
        {
            try
            {
                Assembly assembly = typeof(CommonAction).Assembly;
                // "Excel.Foo" is looked up as Library.Excel.Foo. This GetType overload returns
                // null instead of throwing, so method Tags fall through to the code below.
                Type formType = assembly.GetType("Library." + Control.Tag);
                if (formType != null && typeof(Form).IsAssignableFrom(formType))
                {
                    ((Form)Activator.CreateInstance(formType, true)).Show();
                    return;
                }
                // With no dot, LastIndexOf gives -1 and Substring(0, -1) throws; the catch below
                // logs it.
                int dot = Control.Tag.LastIndexOf('.');
                Type type = assembly.GetType("Library." + Control.Tag.Substring(0, dot), true);
                MethodInfo method = type.GetMethod(Control.Tag.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
                    ?? throw new MissingMethodException(type.FullName, Control.Tag.Substring(dot + 1));
                // Non-public parameterless constructors are allowed. Each click gets a new
                // instance, so instance state does not carry over between clicks.
                object target = method.IsStatic ? null : Activator.CreateInstance(type, true);
                // 参数：控件（或事件的 sender）、事件参数，其余取默认值
                object[] arguments = method.GetParameters().Select(p => p.ParameterType.IsInstanceOfType(Control) ? Control
                    : p.ParameterType == typeof(EventArgs) ? EventArgs.Empty : p.DefaultValue).ToArray();
                // A parameter with no declared default receives DBNull.Value from DefaultValue.
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException Ex)
            {
                // Invoke wraps the called method's own exceptions, so the inner exception is
                // logged to keep the real message.
                Err(Ex.InnerException, true);
            }
            catch (Exception Ex)
            {
                Err(Ex, true);
            }
        }
    }
}
