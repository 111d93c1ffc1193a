/*
 * Empty workflow activity type that the path mapping returns for Main.xaml.
 */
namespace PowerShell
{
    public class Main : System.Activities.Activity
    {
    }
}
