/*
 * Turns a workflow file path into a new activity instance, created by reflection from a named
 * assembly and type, and returns null for unrecognized paths.
 */
using System;
using System.Activities;

namespace UiPath
{
    public static class MapFilePathToActivity_93063903935340c8aab522ec692cb083
    {
        public static System.Activities.Activity MapFilePathToActivity(string relativePath)
        {
            // Doubled backslashes collapse and then all backslashes become slashes, so
            // "a\\move.xaml" becomes "a/move.xaml"; a null path stays null and falls through to
            // null.
            relativePath = relativePath?.Replace("\\\\", "\\").Replace('\\', '/');

            // The match is exact and case-sensitive.
            if (relativePath == "move.xaml")
            {
                // Unwrap turns the returned handle into the instance itself.
                return (System.Activities.Activity)Activator.CreateInstance("PowerShell_move", "PowerShell.move").Unwrap();
            }
            else if (relativePath == "Main.xaml")
            {
                return (System.Activities.Activity)Activator.CreateInstance("PowerShell_Main", "PowerShell.Main").Unwrap();
            }

            return null;
        }
    }
}
