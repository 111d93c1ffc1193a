/*
 * Checks that workflow file names map to new activity instances of the matching type, and that
 * nested or null paths give null.
 */
using UiPath;
using Xunit;

namespace Tests
{
    public class UiPathTests
    {
        [Fact]
        public void WorkflowFilesMapToFreshActivities()
        {
            System.Activities.Activity main = MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity("Main.xaml");

            Assert.IsType<PowerShell.Main>(main);
            // Each call must build a new instance, so two lookups of the same file return
            // different objects.
            Assert.NotSame(main, MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity("Main.xaml"));
            Assert.IsType<PowerShell.move>(MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity("move.xaml"));
            Assert.Null(MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity("sub\\move.xaml"));
            Assert.Null(MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity(null));
        }
    }
}
