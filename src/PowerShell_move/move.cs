/*
 * Empty workflow activity type the path mapping returns for move.xaml.
 */
namespace PowerShell
{
    public class move : System.Activities.Activity
    {
    }
}
