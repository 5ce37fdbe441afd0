/*
 * Plain data holders for a permission catalog: each action has a name, display text and optional
 * full name, and a group bundles a name and text with its actions, taken as a params array and
 * stored as given.
 */
using System;

namespace Sysato.AspNetCore.WebConsole.Authorization
{
    public class ActionPermission
    {
        /// <summary>
        /// Obsolete with error set to true, so source that calls this constructor does not compile;
        /// instances must go through the constructor that takes values.
        /// </summary>
        [Obsolete("不要在代码中使用", true)]
        public ActionPermission() { }

        public ActionPermission(string name, string text, string fullName = null)
        {
            Name = name;
            FullName = fullName;
            Text = text;
        }

        public string Name { get; set; }
        public string Text { get; set; }
        public string FullName { get; set; }
    }

    public class ActionPermissionGroup
    {
        public string Name { get; set; }
        public string Text { get; set; }

        [Obsolete("不要在代码中使用", true)]
        public ActionPermissionGroup() { }

        public ActionPermissionGroup(string name, string text, params ActionPermission[] actions)
        {
            Name = name;
            Text = text;
            Actions = actions;
        }

        public ActionPermission[] Actions { get; set; }
    }
}
