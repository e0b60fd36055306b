/*
 * Checks feature permissions against a private map of features: getAccess answers 1 for a listed
 * feature and 0 otherwise, with an optional error toast. ExecuteWithPermissionCheck builds on it,
 * and GetAuthsDeEncryed returns a copy, so callers cannot change the map.
 */
using System;
using System.Collections.Generic;
using Library.Common;

namespace Library
{
    /// <summary>
    /// 权限校验：功能权限来自登录后的授权列表。未登录时不持有任何权限，校验一律拒绝。
    /// </summary>
    public static class Auth
    {
        /// <summary>登录得到的 Cookie（"k=v; k=v"），未登录为空</summary>
        public static string Cookie { get; set; } = string.Empty;

        private static readonly Dictionary<string, string> Auths = new Dictionary<string, string>();

        /// <summary>已解密的授权列表（功能 → 授权），未登录为空</summary>
        public static IDictionary<string, string> GetAuthsDeEncryed()
        {
            return new Dictionary<string, string>(Auths);
        }

        /// <summary>功能是否可用：0 为无权限，Prompt 为真时提示</summary>
        public static int getAccess(string Feature, bool Prompt)
        {
            if (Auths.ContainsKey(Feature))
            {
                return 1;
            }
            if (Prompt)
            {
                CToast.Err("当前账号没有此功能的权限，请登录后使用");
            }
            return 0;
        }

        /// <summary>有权限时执行 Action，否则提示 DeniedMsg</summary>
        public static void ExecuteWithPermissionCheck(string Feature, bool Prompt, Action Action, string DeniedMsg)
        {
            // When Prompt is true and access is denied, two toasts appear: first getAccess's
            // generic message, then DeniedMsg.
            if (getAccess(Feature, Prompt) == 0)
            {
                CToast.Err(DeniedMsg);
                return;
            }
            Action();
        }
    }
}
