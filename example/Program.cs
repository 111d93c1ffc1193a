/*
 * Walks one local library value through create, error query, stop and destroy, printing each step.
 * It then maps each command-line path to a workflow activity and prints the activity's type name
 * or "(none)".
 */
using System;
using PowerShell;
using UiPath;

unsafe
{
    CPSCmdLib library;
    CPSCmdLib* pLibrary = &library;

    PSCommandFunctions.CreateCommand(pLibrary);
    Console.WriteLine("created a session");
    char* pszException = PSCommandFunctions.GetException(pLibrary);
    Console.WriteLine("error text: " + (pszException == null ? "(none)" : new string(pszException)));
    PSCommandFunctions.StopAsyncCommand(pLibrary);
    Console.WriteLine("stopped its command");
    PSCommandFunctions.DestroyCommand(pLibrary);
    Console.WriteLine("destroyed the session");
    // A query after destroy is expected to throw NullReferenceException, which shows that no
    // session remains.
    try
    {
        PSCommandFunctions.GetException(pLibrary);
    }
    catch (NullReferenceException)
    {
        Console.WriteLine("error text after destroy: no session");
    }
}

foreach (string relativePath in args)
{
    System.Activities.Activity activity = MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity(relativePath);
    Console.WriteLine(relativePath + ": " + (activity == null ? "(none)" : activity.GetType().FullName));
}
