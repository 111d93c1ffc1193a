/*
 * Tests that a library session lives from create to destroy and that library handles order by
 * address, using a local library value and a two-element stackalloc array.
 */
using System;
using PowerShell;
using Xunit;

namespace Tests
{
    public class PowerShellTests
    {
        [Fact]
        public unsafe void SessionLivesFromCreateToDestroy()
        {
            CPSCmdLib library;
            CPSCmdLib* pLibrary = &library;

            PSCommandFunctions.CreateCommand(pLibrary);
            CPSLibraryImpl first = CPSLibraryImpl.This(pLibrary);
            // A second create must keep the first implementation instance, not replace it.
            PSCommandFunctions.CreateCommand(pLibrary);
            Assert.Same(first, CPSLibraryImpl.This(pLibrary));
            Assert.True(PSCommandFunctions.GetException(pLibrary) == null);
            PSCommandFunctions.StopAsyncCommand(pLibrary);

            PSCommandFunctions.DestroyCommand(pLibrary);
            // Destroying twice must not throw; only later queries fail with
            // NullReferenceException.
            PSCommandFunctions.DestroyCommand(pLibrary);
            Assert.Throws<NullReferenceException>(() => PSCommandFunctions.GetException(pLibrary));
            Assert.Throws<NullReferenceException>(() => PSCommandFunctions.StopAsyncCommand(pLibrary));
        }

        [Fact]
        public unsafe void HandlesOrderByAddress()
        {
            CPSCmdLib* pLibraries = stackalloc CPSCmdLib[2];
            CPSLibraryPtr low = new CPSLibraryPtr(&pLibraries[0]);
            CPSLibraryPtr high = new CPSLibraryPtr(&pLibraries[1]);
            CPSLibraryPtrComparer comparer = new CPSLibraryPtrComparer();

            // Adjacent array elements give ordered addresses: element 0 sits below element 1, so
            // it compares as -1.
            Assert.Equal(-1, comparer.Compare(low, high));
            Assert.Equal(1, comparer.Compare(high, low));
            Assert.Equal(0, comparer.Compare(low, new CPSLibraryPtr(low)));
        }
    }
}
